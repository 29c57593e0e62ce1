/*
 * Holds the vetting types: processes and their requirement groups, process instances with their
 * attached documents and forms, and report cards that record whether each profile passed. Records
 * link through GUIDs or integer process ids, and several parameter and result types declare no
 * members.
 */
using ZenvotraApi.Shared.Coverage;

namespace ZenvotraApi.Shared.Vetting;

/// <summary>
/// Has the same shape as ProcessRequirementGroup: an integer process id paired with a requirement
/// group GUID.
/// </summary>
public class CoverageVerifierCoverageIssue
{
    public int ProcessId { get; set; }
    public Guid RequirementGroupGuid { get; set; }
}

public class CreateAllProcessInstancesAndHistoryParams
{
}

public class CreateInviteToUploadPolicyLinkParams
{
}

public class DashboardCvData
{
    public Guid EvaluatorUserGuid { get; set; }
}

public class InviteToUploadResult
{
}

public class IssueRequirement
{
    public Guid RequirementGroupGuid { get; set; }
}

/// <summary>
/// A join record pairing a process instance with a document; ProcessInstanceForm does the same for
/// forms.
/// </summary>
public class ProcessInstanceDoc
{
    public Guid ProcessInstanceDocGuid { get; set; }
    public Guid ProcessInstanceGuid { get; set; }
    public Guid DocGuid { get; set; }
}

public class ProcessInstanceDocCollection
{
}

public class ProcessInstanceForm
{
    public Guid ProcessInstanceFormGuid { get; set; }
    public Guid ProcessInstanceGuid { get; set; }
    public Guid FormGuid { get; set; }
}

/// <summary>
/// Pairs one process instance with the forms found for it; FormsFound starts empty rather than
/// null.
/// </summary>
public class ProcessInstanceFormsToAdd
{
    public Guid ProcessInstanceGuid { get; set; }
    public List<Form> FormsFound { get; set; } = new();
}

public class ProcessRequirementGroup
{
    public int ProcessId { get; set; }
    public Guid RequirementGroupGuid { get; set; }
}

public class ProfileIssueRequirementAndStatus
{
    public Guid ProfileIssueRequirementAndStatusGuid { get; set; }
}

/// <summary>
/// Despite its name this is not a collection type: it wraps a ReportCards list together with the
/// instance GUID and the assessed party's name.
/// </summary>
public class ReportCardViewModelCollection
{
    public Guid ProcessInstanceGuid { get; set; }
    public string? AssessedName { get; set; }
    public List<ReportCardViewModel> ReportCards { get; set; } = new();
}

public class ReportCardViewModel
{
    public int ProfileId { get; set; }
    public bool ProfilePassed { get; set; }
}

public class ReportCardDetailsViewModel
{
    public Guid ProcessInstanceGuid { get; set; }
    /// <summary>
    /// Starts empty, so a details model with no issues holds an empty list, not null.
    /// </summary>
    public List<ReportCardCoverageIssue> CoverageIssueList { get; set; } = new();
}

public class ReportCardCoverageIssue
{
    public string? CoverageIssueName { get; set; }
    public string? CoverageIssueDescription { get; set; }
    public string? CoveredText { get; set; }
}

public class RequirementGroup
{
}

public class VerificationProfileCollection
{
}

public class VettingProcess
{
    public int ProcessId { get; set; }
}

public class VettingProcessQuickCreateResult
{
    public int ProcessId { get; set; }
}
