/*
 * Plain data shapes for a survey: FlexSurvey holds pages and questions, questions can nest through
 * ChildQuestions and carry optional validation and visibility rule containers whose rule texts are
 * plain strings, and answers can nest through ChildAnswers. None of these classes has behaviour;
 * no code here links a page's DataNamesOnPage or an answer's QuestionDataName to a question's
 * DataName. The enums give several names to one value, so only the number identifies a member.
 */
namespace FlexLibrary
{
    public class FlexQuestion
    {
        public string DataName { get; set; } = "";
        /// <summary>
        /// Zero is not a named member, so a question whose DataType is never set holds an undefined
        /// value.
        /// </summary>
        public FlexDataTypeEnum DataType { get; set; }
        public string? QuestionText { get; set; }
        public string? QuestionHtml { get; set; }
        public string? ToolTip { get; set; }
        public string? PlaceHolderText { get; set; }
        public bool IsTooltipVideo { get; set; }
        public string? VideoTitle { get; set; }
        public string? VideoURL { get; set; }
        public string? ParentQuestionDataName { get; set; }
        /// <summary>
        /// Starts empty so children can be added without a null check; nothing here keeps this list
        /// in step with a child's ParentQuestionDataName.
        /// </summary>
        public List<FlexQuestion> ChildQuestions { get; set; } = new();
        public string? ButtonText { get; set; }
        public int ComboBoxTypeId { get; set; }
        public string? ComboBoxQuery { get; set; }
        public string? DefaultOrCalc { get; set; }
        public FlexDisplayWidthEnum DisplayWidth { get; set; }
        public bool FlexQuestionRequired { get; set; }
        /// <summary>
        /// Null means the question has no validation rules; the op code is a free string that no
        /// code here interprets.
        /// </summary>
        public ValidationRuleContainer? ValidationRuleContainer { get; set; }
        public VisibilityRuleContainer? VisibilityRuleContainer { get; set; }
    }

    public class FlexAnswer
    {
        public Guid FlexResponseGuid { get; set; }
        public string QuestionDataName { get; set; } = "";
        public string? Answer { get; set; }
        public int RowNumber { get; set; }
        public Guid SavedBySecurityAccountGuid { get; set; }
        /// <summary>
        /// Unlike ChildQuestions this list is nullable and starts null, so readers must check it
        /// first.
        /// </summary>
        public List<FlexAnswer>? ChildAnswers { get; set; }
    }

    public class ValidationRuleContainer
    {
        public string? BooleanOpCode { get; set; }
        public List<ValidationRule> ValidationRules { get; set; } = new();
    }

    public class ValidationRule
    {
        public string? AdvancedRuleText { get; set; }
        public string? ErrorMessage { get; set; }
    }

    public class VisibilityRuleContainer
    {
        public string? BooleanOpCode { get; set; }
        /// <summary>
        /// Only a flag; nothing in these models applies it to the rule results.
        /// </summary>
        public bool InvertLogic { get; set; }
        public List<VisibilityRule> VisibilityRules { get; set; } = new();
    }

    public class VisibilityRule
    {
        public string? AdvancedRuleText { get; set; }
    }

    /// <summary>
    /// Has no members.
    /// </summary>
    public class FlexDefinitionModel
    {
    }

    /// <summary>
    /// Several names share one value, so Numeric, Number, Integer and Int are all 3; converting an
    /// aliased value back to a name may yield any of its names, so store or compare the number.
    /// </summary>
    public enum FlexDataTypeEnum
    {
        String = 1,
        ShortText = String,
        Text = 2,
        LongText = Text,
        Numeric = 3,
        Number = Numeric,
        Integer = Numeric,
        Int = Numeric,
        Decimal = 4,
        Money = 5,
        Dollar = Money,
        Percentage = 6,
        Date = 7,
        YesNo = 8,
        Yesno = YesNo,
        Bool = YesNo,
        Boolean = YesNo,
        Multiselect = 9,
        MultiSelect = Multiselect,
        Combobox = Multiselect,
        SingleSelect = 10,
        ZipCode = 11,
        Email = 12,
        USPhoneNumber = 13,
        /// <summary>
        /// Body, Label, Time and Facility are all 14, so a Time question cannot be told from a
        /// Label by its value.
        /// </summary>
        Body = 14,
        Label = Body,
        Time = Body,
        Facility = Body,
        CollectionTable = 15,
        /// <summary>
        /// This lower-case alias is matched only by a case-insensitive parse or by "table" exactly.
        /// </summary>
        table = CollectionTable,
        Modal = 16,
        Video = 17,
        PricingTable = 18,
    }

    public enum FlexDisplayWidthEnum
    {
        /// <summary>
        /// Zero is the default, so a DisplayWidth never set reads as Large.
        /// </summary>
        Large = 0,
        Medium = 1,
        Small = 2,
    }

    public enum DropDownType
    {
        FactorGroup = 0,
        Cob = 1,
        FactorGroupState = 2,
    }

    /// <summary>
    /// No member is 0, so an unset layout value is undefined.
    /// </summary>
    public enum TreeLayoutEnum
    {
        one = 1,
        FullColumn = one,
        two = 2,
        OneToTwoColumn = two,
        three = 3,
        HalfColumn = three,
        four = 4,
        OneThirdColumn = four,
    }
}

namespace FlexLibrary.Models
{
    public class NewFlexPage
    {
        public int PageNumber { get; set; }
        public string? PageTitle { get; set; }
        public string? PageVisiblityRule { get; set; }
        public List<string> DataNamesOnPage { get; set; } = new();
        public List<FlexButton> FlexButtons { get; set; } = new();
    }

    public class FlexButton
    {
        /// <summary>
        /// FlexButtonEnum has no 0 member, so an unset action is undefined, while an unset style
        /// reads as Button and an unset alignment as Left.
        /// </summary>
        public FlexLibrary.Enums.FlexButtonEnum ButtonActionId { get; set; }
        public string? ButtonText { get; set; }
        public FlexLibrary.Enums.ButtonStyleEnum ButtonStyle { get; set; }
        public FlexLibrary.Enums.FlexButtonAlignmentEnum ButtonAlignment { get; set; }
        public int SortOrder { get; set; }
        /// <summary>
        /// Guid.Empty when not set.
        /// </summary>
        public Guid ModuleSetGuid { get; set; }
        public string? PostSubmitHtml { get; set; }
    }

    public class FlexCobFactor
    {
        public Guid ClassOfBusinessGuid { get; set; }
        public string? ClassOfBusinessName { get; set; }
    }

    public class FlexFactor
    {
        public string? FactorDisplayName { get; set; }
    }

    public class FlexFactorGroup
    {
        public string? FactorGroupName { get; set; }
        public List<FlexFactor> Factors { get; set; } = new();
    }

    public class NewFlexRatingContainer
    {
        public List<FlexCobFactor> CobFactors { get; set; } = new();
        public List<FlexFactorGroup> FactorGroups { get; set; } = new();
    }

    public class FlexQuestionSet
    {
        public FlexSurvey FlexSurvey { get; set; } = new();
    }

    public class FlexSurvey
    {
        public List<NewFlexPage> NewFlexPages { get; set; } = new();
        public List<FlexQuestion> FlexQuestions { get; set; } = new();
    }

    public class FlexAnswerSet
    {
        public List<FlexAnswer> FlexAnswers { get; set; } = new();
        /// <summary>
        /// A flag only; the answer list is not emptied when it is set.
        /// </summary>
        public bool IsCleared { get; set; }
    }
}

namespace FlexLibrary.Enums
{
    public enum FlexButtonEnum
    {
        Submit = 1,
        Clear = 2,
        DisplayMyPrice = 3,
        OpenLinkedInsuredModal = 4,
        CreateSketch = 5,
        SendDocDownloadLink = 6,
        SendWarrantyDocDownloadLink = 7,
        OpenQuoteInterop = 8,
        BypassFlexRatingForInsured = 9,
        OpenTestPaymentPage = 10,
    }

    public enum FlexButtonAlignmentEnum
    {
        Left = 0,
        Right = 1,
    }

    public enum ButtonStyleEnum
    {
        Button = 0,
        Link = 1,
    }
}
