/*
 * Plant type codes stored as short values; the trial and testing codes sit well above the ordinary
 * types.
 */
namespace Braritor.Data
{
    /// <summary>
    /// 발전소 타입
    /// </summary>
    public enum PlantTypes : short
    {
        Unknown = 0,
        PhotoVoltaic = 1,
        IBAS = 2,
        Meter = 3,
        PVWithAVM = 4,

        Trial = 0x1000,
        Testing = 0x3F00
    }
    
}
