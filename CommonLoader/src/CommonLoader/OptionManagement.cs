using System.IO;

namespace CommonLoader
{
    /// <summary>
    /// After options are installed the receiver's configuration is reset ($PASHS,RST) so they take
    /// effect; the receiver restarts and is waited for until it answers RID again.
    /// </summary>
    public static class OptionManagement
    {
        public static event OnReportProgressCallback OnProgress;

        public static bool ResettingConfiguration(StreamWriter log, ref bool error, ref string message)
        {
            log.WriteLine("Resetting the configuration...");
            if (Communication.MyPASHCommands.RequestReset(Communication.MySerialPort, false) != Commands.CommandResultsEnum.OK)
            {
                error = true;
                message = "Fail to reset the configuration.";
                return false;
            }
            for (int attempt = 1; attempt <= 20; attempt++)
            {
                OnProgress?.Invoke(attempt);
                if (Communication.MyPASHCommands.RequestRID(Communication.MySerialPort, false) == Commands.CommandResultsEnum.OK)
                {
                    return true;
                }
            }
            error = true;
            message = "Receiver doesn't answer after the configuration reset.";
            return false;
        }
    }
}
