namespace WelbeVia
{
    /// <summary>
    /// One analyser's histogram; a class, as getAnalysersHistogram fills it for the caller.
    /// </summary>
    public class AnalysersHistogramStruct
    {
        public int index;
        public int[] histogram;
    }
}
