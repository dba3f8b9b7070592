/*
 * Holds one version's key and display text, and derives a shorter display string from the raw text
 * using ProductConfig flags. Setting RawVersionDisplay, as XML deserialization of Display does,
 * resets the formatted text to the raw value, so SetVersionStringForDisplay must run after it.
 */
using System.Xml.Serialization;

namespace MilaTro.Core.Models;

public class Version
{
    [XmlElement("Display")]
    public string RawVersionDisplay
    {
        get
        {
            return _rawVersionDisplay;
        }

        set
        {
            _rawVersionDisplay = value;
            FormattedVersionForDisplay = value;
        }
    }

    public string Key { get; set; }

    [XmlIgnore]
    public string FormattedVersionForDisplay
    {
        get
        {
            return _formattedVersionForDisplay;
        }

        set
        {
            _formattedVersionForDisplay = value;
        }
    }

    private string _rawVersionDisplay;
    private string _formattedVersionForDisplay;

    public void SetVersionStringForDisplay(ProductConfig productConfig)
    {
        var display = _rawVersionDisplay;

        if (productConfig.RemoveBuildNumbersFromDisplay)
        {
            // Drops the last parenthesised span including both brackets, e.g. "5.2 (1234)" gives
            // "5.2 " with the trailing space kept.
            int startString = display.LastIndexOf('(');
            int endString = display.LastIndexOf(')');

            if (endString > startString && startString != -1 && endString != -1)
            {
                display  = display.Remove(startString, (endString - startString) + 1);
            }
        }

        if (productConfig.RemovePackageNameFromInternalDisplay)
        {
            int startPackageName = display.IndexOf("Release -");
            int endPackageName = 0;

            if (startPackageName >= 0)
            {
                endPackageName = display.IndexOf('-', startPackageName) + 1;
            }

            // Moves past the spaces after the dash so removal starts at the package name; without
            // "Release -" it starts from index 0.
            while (endPackageName < display.Length && display[endPackageName] == ' ')
            {
                endPackageName++;
            }

            int startDailyBuild = display.IndexOf("Daily Build");
            int startIncremental = display.IndexOf("Incremental");

            // Only without either marker: removes from the package name through the last space
            // before the final '.', e.g. "Release - Pkg 5.2.1" gives "Release - 5.2.1".
            if (startDailyBuild == -1 && startIncremental == -1)
            {
                int startPatch = display.LastIndexOf('.');

                if (startPatch != -1)
                {
                    int endPatch = display.LastIndexOf(' ', startPatch - 1);

                    if (endPatch != -1)
                    {
                        display = display.Remove(endPackageName, (endPatch - endPackageName) + 1);
                    }
                }
            }
        }

        // Writes the backing field only, leaving the raw text intact so the method can be rerun.
        _formattedVersionForDisplay = display;
    }
}
