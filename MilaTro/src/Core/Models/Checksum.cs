/*
 * Holds a file's name, size and md5 hash, all as strings.
 */
namespace MilaTro.Core.Models;

public class Checksum
{
    public string name { get; set; }

    public string size { get; set; }

    public string md5 { get; set; }
}
