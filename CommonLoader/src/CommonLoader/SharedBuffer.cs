namespace CommonLoader
{
    /// <summary>
    /// A copy of received bytes handed to CommandsSFRL's listeners.
    /// </summary>
    public class SharedBuffer
    {
        public byte[] Data;
        public int Length;
    }
}
