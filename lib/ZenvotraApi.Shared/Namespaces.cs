/*
 * Gathers small transfer types for many areas, each in its own namespace block in this one file.
 * Several declare no members. Others hold only GUID or integer keys that link to records
 * elsewhere, plus a few payload fields such as file bytes, mail fields and article publishing
 * data. The enums that have members number them from 1.
 */
namespace ZenvotraApi.Shared.Carrier
{
    public class CarrierProgram
    {
    }
}

namespace ZenvotraApi.Shared.Content
{
    public class KatoSaveModel
    {
        public Guid KatoSelectedContentGuid { get; set; }
    }
}

namespace ZenvotraApi.Shared.Coverage
{
    public class CoverageIssue
    {
    }

    public class CoverageIssueStatus
    {
    }

    /// <summary>
    /// Form and FormCoverageIssue share no key: one is identified by GUID, the other carries only a
    /// form number as text.
    /// </summary>
    public class Form
    {
        public Guid FormGuid { get; set; }
    }

    public class FormCoverageIssue
    {
        public string? FormNumber { get; set; }
    }
}

namespace ZenvotraApi.Shared.Crm
{
    public class BrandedEroRequestFormModel
    {
    }
}

namespace ZenvotraApi.Shared.Doc
{
    public class DocModel
    {
        public Guid DocGuid { get; set; }
        public Guid SourceGuid { get; set; }
        public string? FileName { get; set; }
    }

    public class FileContentModel
    {
        /// <summary>
        /// Defaults to an empty array, so a reader gets length 0 rather than a null reference when
        /// no bytes were set.
        /// </summary>
        public byte[] FileBytes { get; set; } = Array.Empty<byte>();
    }

    public class EvaluateCvDocs
    {
    }

    public class EvaluateCvDocsResult
    {
    }
}

namespace ZenvotraApi.Shared.Enums
{
    public enum LookupsApiKeyEnum
    {
    }

    public enum PublishLocationEnum
    {
    }

    /// <summary>
    /// Values start at 1, as in PathfinderFlagEnum below, so the default 0 of an unset property
    /// matches no named member.
    /// </summary>
    public enum KatoCarrierSummaryScenarioEnum
    {
        Review = 1,
        Select = 2,
    }

    public enum PathfinderFlagEnum
    {
        RequiredInsuredForNbs = 1,
    }
}

namespace ZenvotraApi.Shared.Flex
{
    /// <summary>
    /// Ties a Flex response to an insured and to a security account purely by GUID; the records
    /// themselves are not embedded.
    /// </summary>
    public class FlexUpdateInsured
    {
        public Guid FlexResponseGuid { get; set; }
        public Guid InsuredGuid { get; set; }
        public Guid SecurityAccountGuid { get; set; }
    }
}

namespace ZenvotraApi.Shared.Helpers
{
    public class FilePathResult
    {
    }
}

namespace ZenvotraApi.Shared.Jalvotec
{
    public class JalvotecTankRiskManagementModel
    {
        public string? PeiUstInspectionChecklist { get; set; }
    }
}

namespace ZenvotraApi.Shared.Lookups
{
    public class WordPuzzle
    {
    }
}

namespace ZenvotraApi.Shared.Mail
{
    public class DirectSend
    {
        public string? ToEmail { get; set; }
        public string? Subject { get; set; }
        public string? Body { get; set; }
    }

    /// <summary>
    /// Repeats the recipient and subject of a DirectSend and adds the send time, a success flag and
    /// a message; the body is not kept.
    /// </summary>
    public class DirectSendLog
    {
        public string? ToEmail { get; set; }
        public string? Subject { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the offset with the time, and comparisons between such values use
        /// the UTC instant.
        /// </summary>
        public DateTimeOffset SentDateTimeZoned { get; set; }
        public bool Success { get; set; }
        public string? Message { get; set; }
    }
}

namespace ZenvotraApi.Shared.Marketing
{
    public class WebEventOnDemandViewModel
    {
        public Guid WebEventOnDemandViewModelGuid { get; set; }
    }

    public class WebEventViewModelCollection
    {
    }
}

namespace ZenvotraApi.Shared.News
{
    public class OnlineArticle
    {
        public Guid OnlineArticleGuid { get; set; }
        public Guid AgentGuid { get; set; }
        public int PublishType { get; set; }
        /// <summary>
        /// Fully qualified because this namespace block has no using directive for the Enums
        /// namespace.
        /// </summary>
        public ZenvotraApi.Shared.Enums.PublishLocationEnum PublishLocation { get; set; }
        public DateTimeOffset PublishedDateZoned { get; set; }
        public string? ArticleUrl { get; set; }
    }
}

namespace ZenvotraApi.Shared.Policy
{
    public class NearestNeighbor
    {
        public Guid PolicyProspectGuid { get; set; }
        /// <summary>
        /// Decimal, so base-10 money amounts are stored exactly, whereas DataItem.Amount below is a
        /// double and can round.
        /// </summary>
        public decimal Premium { get; set; }
        public string? Tag { get; set; }
    }

    public class DataItem
    {
        public string? Name { get; set; }
        public double Amount { get; set; }
    }
}

namespace ZenvotraApi.Shared.Security
{
    public class InviteLinkPasswordUpdate
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
    }
}

namespace ZenvotraApi.Shared.Survey
{
    public class Category
    {
    }

    public class InsuredUser
    {
        public Guid InsuredUserGuid { get; set; }
    }
}
