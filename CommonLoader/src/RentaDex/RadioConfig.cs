/*
 * Holds one radio configuration as plain values: a validity flag, radio class and band strings, a
 * country code, power limit and channel bandwidth from CommandsXDLRadio's enums, and a table of 32
 * transmit and receive frequency pairs. No setter checks its value, and the defaults are
 * RestOfWorld, Watt_2 and B_25_KHz.
 */
using CommonLoader;

namespace RentaDex
{
    internal class RadioConfiguration
    {
        public bool MyIsValid
        {
            get { return myIsValid; }
            set { myIsValid = value; }
        }
        public string MyRadioClass
        {
            get { return myRadioClass; }
            set { myRadioClass = value; }
        }
        public CommandsXDLRadio.CountryCodeEnum MyCountryCode
        {
            get { return myCountryCode; }
            set { myCountryCode = value; }
        }
        /// <summary>
        /// Reads and writes the myRFPowerLevel field under the power-limit name.
        /// </summary>
        public CommandsXDLRadio.PowerEnum MyRFPowerLimit
        {
            get { return myRFPowerLevel; }
            set { myRFPowerLevel = value; }
        }
        public CommandsXDLRadio.ChannelBandwidthEnum MyChannelBandwidth
        {
            get { return myChannelBandwith; }
            set { myChannelBandwith = value; }
        }
        public string MyRFBand
        {
            get { return myRFBand; }
            set { myRFBand = value; }
        }
        internal RadioFrequenciesTable[] MyFrequenciesTable
        {
            get { return myFrequenciesTable; }
            set { myFrequenciesTable = value; }
        }

        private bool myIsValid = false;
        private string myRadioClass = "";
        private CommandsXDLRadio.CountryCodeEnum myCountryCode = CommandsXDLRadio.CountryCodeEnum.RestOfWorld;
        private CommandsXDLRadio.PowerEnum myRFPowerLevel = CommandsXDLRadio.PowerEnum.Watt_2;
        private CommandsXDLRadio.ChannelBandwidthEnum myChannelBandwith = CommandsXDLRadio.ChannelBandwidthEnum.B_25_KHz;
        private string myRFBand = "";
        /// <summary>
        /// Fixed at 32 slots; the constructor fills each slot, so indexing never meets null unless
        /// the setter swaps in another array.
        /// </summary>
        private RadioFrequenciesTable[] myFrequenciesTable = new RadioFrequenciesTable[32];

        public RadioConfiguration()
        {
            for (int i=0;i < myFrequenciesTable.Length; i++)
            {
                myFrequenciesTable[i] = new RadioFrequenciesTable();
            }
        }
    }

    /// <summary>
    /// One channel's transmit and receive frequencies, both 0 until set.
    /// </summary>
    internal class RadioFrequenciesTable
    {
        public uint MyTXFrequency
        {
            get { return myTXFrequency; }
            set { myTXFrequency = value; }
        }
        public uint MyRXFrequency
        {
            get { return myRXFrequency; }
            set { myRXFrequency = value; }
        }

        private uint myTXFrequency = 0;
        private uint myRXFrequency = 0;

        public RadioFrequenciesTable() 
        {
		}
    }
}
