using ALRARIX.MANAGED.GRAPHICS;
using ALRARIX.MANAGED;
namespace ALRARIX.MANAGED.LAYOUTENGINE.ASSETSPACE
{
    public enum CharStyleUsageType
    {
        kUseIndicatorCharStyle,
        kUseParentCharStyle,
    };
    public enum ItemType
    {
        kParagraph,
        kCharacter
    };
    public enum BNStyleType
    {
        kBNStyleTypeBullet,
        kBNStyleTypeNumber
    };
    public enum BNAlignment
    {
      kBNAlignLeft = 0,
      kBNAlignCenter = 1,
      kBNAlignRight = 2,
      kBNAlignTop = 0,
      kBNAlignBottom = 2
    };


}
