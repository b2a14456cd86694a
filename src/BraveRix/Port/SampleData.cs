namespace BraveRix.Port
{
    /// <summary>
    /// MyData2 帧中的采样数据。
    /// </summary>
    public class SampleData
    {
        public int Version { get; set; }
        public float Voltage { get; set; }
    }
}
