using ALRARIX.MANAGED.GRAPHICS;
namespace ALRARIX.MANAGED.LAYOUTENGINE
{
public enum MeasurementUnits
{
    kInches = 0,  
    kMillimeters,
    kInPicas,
    kPicas,
    kPoints,
    kInchesDecimal,
    
    kCiceros,
    kCentimeters,
    kPicasIndec,
    kQ,                     
    kAgates,
    kPixels,
    kInvalidMeasurementUnits
    
};
}
