namespace CommonLoader
{
    public class Constants
    {
        /// <summary>
        /// Kind of binary (DCOL) upgrade a package holds; a $PASH firmware archive is None.
        /// </summary>
        public enum DCOLUpgradeType
        {
            None,
        }
    }
}
