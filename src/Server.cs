namespace IUW
{
    /// <summary>
    /// The burning server's settings, as Setting applies them. Per-row arrays hold up to 20 rows,
    /// index i being the template's image number i.
    /// </summary>
    public class Server
    {
        public int signofburn;
        public string setPath;
        public int setCount;
        public string[] setImage = new string[20];
        public string[] setname = new string[20];
        public uint[] setsec = new uint[20];
        public uint[] setin0 = new uint[20];
        public uint[] setin1 = new uint[20];
        public ulong[] setlen = new ulong[20];
        public long setTotallength;
    }
}
