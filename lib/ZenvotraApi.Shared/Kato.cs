/*
 * Defines the Kato models. Most of them are keyed by a policy prospect GUID and carry a nav bar
 * model: table of contents, quote options, DCAT analysis, coverage considerations, risk management
 * and learn more. Quote options hold one summary per carrier, each with its options, contingencies
 * and DocInfo documents, plus a scenario enum. Optional sections are nullable properties. Lists
 * and nav models start as new instances, so they are non-null unless a caller sets them to null.
 */
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Jalvotec;
using ZenvotraApi.Shared.News;

namespace ZenvotraApi.Shared.Kato;

/// <summary>
/// Holds no data. Each page model initializes its nav property with a fresh instance, so reading
/// that property needs no null check.
/// </summary>
public class KatoNavBarModel
{
}

public class KatoAgentSelectionModel
{
    public Guid PolicyProspectGuid { get; set; }
}

public class KatoBindingCoverageModel
{
    public Guid PolicyProspectGuid { get; set; }
}

public class KatoInsuredModel
{
    public Guid InviteLinkGuid { get; set; }
}

public class KatoTableOfContentModel
{
    public Guid PolicyProspectGuid { get; set; }
    /// <summary>
    /// Starts as a new Employee rather than null, so its fields can be read before a representative
    /// is assigned.
    /// </summary>
    public Employee PrimaryRep { get; set; } = new();
    public KatoNavBarModel NavModel { get; set; } = new();
}

public class KatoQuoteOptionsModel
{
    public Guid PolicyProspectGuid { get; set; }
    public KatoNavBarModel NavModel { get; set; } = new();
    public KatoCarrierSummaryModelCollection CarrierSummaries { get; set; } = new();
    /// <summary>
    /// A default instance holds 0, which is neither Review (1) nor Select (2), so code that
    /// switches on this value needs a fallback branch.
    /// </summary>
    public KatoCarrierSummaryScenarioEnum CarrierSummaryScenario { get; set; }
}

/// <summary>
/// Is itself a List with no extra members, so it serializes and enumerates as a plain list, unlike
/// ReportCardViewModelCollection, which only wraps a list property.
/// </summary>
public class KatoCarrierSummaryModelCollection : List<KatoCarrierSummaryModel>
{
}

public class KatoCarrierSummaryModel
{
    public int HeaderLength { get; set; }
    public string? CarrierName { get; set; }
    public List<KatoCarrierSummaryOptionModel> Options { get; set; } = new();
    public List<KatoCarrierSummaryContingencyModel> Contingencies { get; set; } = new();
    public bool FoundLegitDoc { get; set; }
    public DocInfo? QuotePdf { get; set; }
    public DocInfo? CoverageEvaluationPdf { get; set; }
}

/// <summary>
/// Premium, fees, taxes and TotalDue are strings, so they arrive already formatted; this model does
/// no arithmetic and does not check that TotalDue matches the other figures.
/// </summary>
public class KatoCarrierSummaryOptionModel
{
    public Guid CarrierSubmissionOptionGuid { get; set; }
    public string? Letter { get; set; }
    public string? Limits { get; set; }
    public string? Retention { get; set; }
    public string? Term { get; set; }
    public string? Commission { get; set; }
    public string? Premium { get; set; }
    public string? ProgramFee { get; set; }
    public string? SlTaxes { get; set; }
    public string? TotalDue { get; set; }
    public bool AgentSelected { get; set; }
}

public class KatoCarrierSummaryContingencyModel
{
    public string? ToggleId { get; set; }
    public string? ContingencyLink { get; set; }
    public string? Contingency { get; set; }
    public DocInfo? Doc { get; set; }
}

public class KatoDCATAnalysisModel
{
    public Guid PolicyProspectGuid { get; set; }
    public KatoNavBarModel NavModel { get; set; } = new();
    public string? DcatCompanionLink { get; set; }
    /// <summary>
    /// Dcat defaults to a new DocInfo, so a null check on it cannot show whether a document exists;
    /// HasDcat is the flag that carries that.
    /// </summary>
    public bool HasDcat { get; set; }
    public DocInfo Dcat { get; set; } = new();
}

public class KatoCoverageConsiderationsModel
{
    public Guid PolicyProspectGuid { get; set; }
    public KatoNavBarModel NavModel { get; set; } = new();
    /// <summary>
    /// Nullable, unlike NavModel, so consumers must handle a model that has no tank section.
    /// </summary>
    public KatoTankCoverageConsiderationsModel? TankCoverageConsiderations { get; set; }
}

public class KatoTankCoverageConsiderationsModel
{
    public string? TankExposuresPdf { get; set; }
    /// <summary>
    /// Both lists start empty, so a section with no documents or claim examples yields zero items
    /// instead of null.
    /// </summary>
    public List<DocInfo> EroDocs { get; set; } = new();
    public List<ClaimsTemplate> ClaimsExamples { get; set; } = new();
    public string? TankTesting { get; set; }
    public string? RequiredToNotify { get; set; }
    public string? AgentsNeedToKnow { get; set; }
    public string? AgedTank { get; set; }
    public string? ConsultantName { get; set; }
    public string? ConsultantPhone { get; set; }
    public string? ClaimsAdvocateName { get; set; }
    public string? ClaimsAdvocatePhone { get; set; }
    public string? TankVsSite { get; set; }
}

public class KatoCplCoverageConsiderationsModel
{
}

public class KatoRiskManagementModel
{
    public Guid PolicyProspectGuid { get; set; }
    public KatoNavBarModel NavModel { get; set; } = new();
    /// <summary>
    /// The two risk-management sections are independent nullable properties; nothing here requires
    /// exactly one of them to be set.
    /// </summary>
    public KatoCplRiskManagementModel? CplRiskManagmentModel { get; set; }
    public KatoTankRiskManagementModel? TankRiskManagmentModel { get; set; }
}

public class KatoCplRiskManagementModel
{
    public List<KatoInsuredStory> InsuredStories { get; set; } = new();
    public List<ClaimsTemplate> ClaimsExamples { get; set; } = new();
    public DocInfo? PppDoc { get; set; }
}

public class KatoInsuredStory
{
    public string? Title { get; set; }
    public string? StoryText { get; set; }
}

/// <summary>
/// Inherits PeiUstInspectionChecklist from the Jalvotec model and adds six text fields, so an
/// instance can be passed wherever a JalvotecTankRiskManagementModel is expected.
/// </summary>
public class KatoTankRiskManagementModel : JalvotecTankRiskManagementModel
{
    public string? MitigationChecklist { get; set; }
    public string? AstPpp { get; set; }
    public string? SpccPlans { get; set; }
    public string? StateUSTCleanup { get; set; }
    public string? SystemCompatibilityContents { get; set; }
    public string? UstOandMPlans { get; set; }
}

public class KatoLearnMoreModel
{
    public Guid PolicyProspectGuid { get; set; }
    /// <summary>
    /// Named NavBarModel here, while the other page models use NavModel, so code that binds or
    /// reads the nav bar by property name must use this spelling for this model.
    /// </summary>
    public KatoNavBarModel NavBarModel { get; set; } = new();
    public List<OnlineArticle> OnlineArticles { get; set; } = new();
}
