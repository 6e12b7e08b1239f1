using ALRARIX.MANAGED.GRAPHICS;
using ALRARIX.MANAGED;
namespace ALRARIX.MANAGED.LAYOUTENGINE.STORY
{
    public enum TextAttribute
    {
		kTextAttributeFont = 1,
		kTextAttributeFace = 2,
		kTextAttributeSize = 3,
		kTextAttributeHScale = 4,
		kTextAttributeColor = 5,
		kTextAttributeTrapValue = 6,
		kTextAttributeShade = 7,
		kTextAttributeKern = 8,
		kTextAttributeTrack = 9,
		kTextAttributeBaseShift = 10,
		kTextAttributeOpcode = 11,
		kTextAttributeTrapCustom = 12,
		kTextAttributeVScale = 13,
		kTextAttributeSending = 14,

		kTextAttributeFontSize = 17,			 
		kTextAttributeFontSetID = 18,			   
		kTextAttributeScript = 19,				   
		kTextAttributeXTAttribs = 20,				  

		kTextAttributeOpacity = 25,				 
		kTextAttributeLanguage = 26,				 


		kTextAttributeLigature = 28,				
		kTextAttributeBlendMode = 29,				
		kTextAttributeEmphasis = 30,				
		kTextAttributeAllowSending = 31,
		kTextAttributeHalfWidthUpright = 32,

		kTextAttributeTextDirection = 33,			
		kTextAttributeTextStream = 34,				

    };
    public enum ParagraphAttribute
    {
        kParagraphAttributeKeepWithNext = 1,	 
		kParagraphAttributeGridLock = 2,	  
		kParagraphAttributeRelative = 3,	  
		kParagraphAttributeKeepTogether = 4,  
		kParagraphAttributeKeepAll = 5,		  
		kParagraphAttributeRuleAbove = 6,	  
		kParagraphAttributeRuleBelow = 7,	  
		kParagraphAttributeRuleAboveTextLen = 8, 
		kParagraphAttributeRuleBelowTextLen = 9, 
		kParagraphAttributeRuleAboveRel = 10,		
		kParagraphAttributeRuleBelowRel = 11,		
		kParagraphAttributeCharacterAlignment = 17, 
		kParagraphAttributeJustification = 18,		
		kParagraphAttributeDropCapLines = 19,		
		kParagraphAttributeDropCapCharacters = 20,	
		kParagraphAttributeAloneLinesAtStart = 21,	
		kParagraphAttributeAloneLinesAtEnd = 22,	

		kParagraphAttributeLanguage = 25,	
		kParagraphAttributeLeftIndent = 26,	
		kParagraphAttributeFirstIndent = 27, 
		kParagraphAttributeRightIndent = 28, 
		kParagraphAttributeLeading = 29,	
		kParagraphAttributeSpaceBefore = 30, 
		kParagraphAttributeSpaceAfter = 31,	

		kParagraphAttributeRuleAboveWidth = 32,		
		kParagraphAttributeRuleAboveStyle = 33,		
		kParagraphAttributeRuleAboveColor = 34,		
		kParagraphAttributeRuleAboveShade = 35,		
		kParagraphAttributeRuleAboveLeftIndent = 36,
		kParagraphAttributeRuleAboveRightIndent = 37,
		kParagraphAttributeRuleAbovePosition = 38,

		kParagraphAttributeRuleBelowWidth = 39,		
		kParagraphAttributeRuleBelowStyle = 40,		
		kParagraphAttributeRuleBelowColor = 41,		
		kParagraphAttributeRuleBelowShade = 42,		
		kParagraphAttributeRuleBelowLeftIndent = 43,
		kParagraphAttributeRuleBelowRightIndent = 44,
		kParagraphAttributeRuleBelowPosition = 45,	

		kParagraphAttributeRuleAboveOpacity = 58,	
		kParagraphAttributeRuleBelowOpacity = 59,	
		kParagraphAttributeRuleAboveBlendMode = 60,	
		kParagraphAttributeRuleBelowBlendMode = 61,	
		kParagraphAttributeGridType = 62,			
		kParagraphAttributeGridLevel = 63,			
		kParagraphAttributeHangingBehaviour  = 64,	

		kParagraphAttributeFirstIndentRelativeEmSpace= 66,	
		kParagraphAttributeParagraphDirection = 68,	
    }
    public enum StoryDirection
    {
        kStory_TopToBottom_LeftToRight = 0,	
		kStory_RightToLeft_TopToBottom,		
		kStory_LeftToRight_TopToBottom,		
		kStory_TopToBottom_RightToLeft,		
    };
}
