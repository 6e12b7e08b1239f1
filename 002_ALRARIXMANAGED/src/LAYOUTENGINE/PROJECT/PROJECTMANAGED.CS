using ALRARIX.MANAGED.GRAPHICS;
using ALRARIX.MANAGED;
using ALRARIX.MANAGED.LAYOUTENGINE;

namespace ALRARIX.MANAGED.LAYOUTENGINE.PROJECT
{
    public enum ProjectOpenOptions
    {
        kNoOptions = 0,
        kHideDoc = 1,
        kSuppressWarnings = 2,
        kSkipMissingFont = 4,
        kSkipAskUsePrefs = 8,
        kUseDocPrefs = 16,
        kReadOnlyDoc = 32,           
        kOpenForAppend = 64,          
        kOpenForSynch = 128,          
        kForceReflow = 256,            
        kReimportAllPics = 512,        
        kAllowValidatePrepCallback = 1024, 
        kHiddenLayout = 2048,          
        kFastOpen = 4096,              
        kIgnoreWinImages  = 8192       
    };
    public enum AutoImageImportFlag
    {
        kOn = 0,
        kOff,
        kVerify,
        kAlways
    }
    
    public enum AutoPageInsertionMode
    {
	    kPageInsertionOff,				  
        kPageInsertionAtEndOfStory,			  
        kPageInsertionAtEndOfSection,		  
        kPageInsertionAtEndOfLayout,           
        kInvalidPageInsertion
    };

    public enum PageCommandOptions
    {
        kWidenSpread =      0x1,
        kBeforeNext =       0x2,
        kNewSpread =        0x4,
        kApplyDefault =     0x8,
        kNoFlow =           0x10,
        kMoveLeft =         0x20,
        kLeftOfSpine =      0x40,
        kRunDone =          0x80,
        kNoCalc =           0x100
    };
    public enum SpreadCollectionOptions
    {
        kMasterSpreads,
        kRegularSpreads,
        kAllSpreads
    };
    public enum GridID
    {
        kGridIDInvalid = -1,
        kGridIDTop = 0,
        kGridIDBottom,
        kGridIDCenter,
        kGridIDBaseline,
        kGridIDCell,
        kGridIDVerticalBaseline,
        kGridIDMax
    };

}
