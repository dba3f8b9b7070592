using SerialPortCrossPlatform;

namespace CommonLoader
{
    public partial class CommandsDCOL
    {
        /// <summary>
        /// The break-return request of the hardware (boot) release: the same DCOL frame as
        /// SendBREAKRET.
        /// </summary>
        private bool SendHardBREAKRET(SerialPort stream)
        {
            return SendBREAKRET(stream);
        }
    }
}
