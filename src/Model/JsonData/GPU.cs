namespace GarriTra.Model.JsonData
{
    /// <summary>
    /// The same five integer readings as CPU, plus Mem_Usage; no units are set here.
    /// </summary>
    public class GPU
    {
        public int Clock { get; set; }
        public int Usage { get; set; }
        public int Temperature { get; set; }
        public int FanSpeed { get; set; }
        public int Power { get; set; }
        public int Mem_Usage { get; set; }
    }
}
