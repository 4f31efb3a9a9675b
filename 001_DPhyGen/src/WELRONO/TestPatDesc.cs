namespace WELRONO
{
    /// <summary>
    /// A parsed test pattern name: pattern code, its integer arguments and the name as given
    /// (FrameConvert.IsTestPatName).
    /// </summary>
    public class TestPatDesc
    {
        public int testPat = 0;
        public int[] iarg = new int[0];
        public string name = "";

        public TestPatDesc()
        {
        }
    }
}
