/*
 * Defines the shared record types of the API: accounts and login audits, agents and employees,
 * insureds and assessed parties, documents, Flex ratings and responses, invite links, bingo games
 * and process instances. Records refer to one another through GUID properties rather than object
 * references, except where a list or a nested object is embedded, such as an agent's broker
 * contacts or a rating's options. Every list and the dictionary start as empty instances rather
 * than null, while most text fields are nullable.
 */
using FlexLibrary.Models;

namespace ZenvotraApi.Shared;

public class Account
{
    public Guid AccountGuid { get; set; }
}

/// <summary>
/// Records one login attempt, successful or not, with its time, source, user name and IP;
/// AccountGuid links it to an Account.
/// </summary>
public class AccountLoginAudit
{
    public Guid AccountLoginAuditGuid { get; set; }
    public Guid AccountGuid { get; set; }
    public DateTimeOffset AttemptDateTimeZoned { get; set; }
    public string? Source { get; set; }
    public string? UserName { get; set; }
    public bool WasSuccess { get; set; }
    public string? IP { get; set; }
}

public class Acord
{
    /// <summary>
    /// Nullable and not initialized, unlike DocInfo.StreamData, which starts empty, so readers must
    /// check this for null before using it.
    /// </summary>
    public byte[]? FileData { get; set; }
    public string? InsuredAndMailingAddress { get; set; }
    public string? PremisesStreet { get; set; }
    public string? PremisesCity { get; set; }
    public string? PremisesState { get; set; }
    public string? PremisesZip { get; set; }
}

public class AgencyLicense
{
    public Guid AgencyLicenseGuid { get; set; }
}

public class Agent
{
    public Guid AgentGuid { get; set; }
    public Guid AccountGuid { get; set; }
    public Guid LocationGuid { get; set; }
    public string? AgentName { get; set; }
    public string? AgentEmail { get; set; }
    public string? AliasEmail { get; set; }
    public string? Phone { get; set; }
    public string? DirectPhone { get; set; }
    /// <summary>
    /// A single contact kept alongside the BestBrokerContacts list; nothing in this type keeps the
    /// two in step.
    /// </summary>
    public Employee? BestBrokerContact { get; set; }
    public List<Employee> BestBrokerContacts { get; set; } = new();
}

public class ApiKey
{
    public Guid ApiKeyGuid { get; set; }
    public Guid ApiOwnerGuid { get; set; }
    public ZenvotraApi.Shared.Enums.LookupsApiKeyEnum ApiKeyName { get; set; }
}

public class Assessed
{
    public Guid AssessedGuid { get; set; }
    public string? AssessedName { get; set; }
    public string? Address1 { get; set; }
    public string? Address2 { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? Zip { get; set; }
}

public class BingoHomePageModel
{
    /// <summary>
    /// Nullable, so a home page model can exist without any invite link.
    /// </summary>
    public Guid? InviteLinkGuid { get; set; }
    public List<Game> Games { get; set; } = new();
}

public class BingoPlayer
{
    public Guid BingoPlayerGuid { get; set; }
    public Guid GameGuid { get; set; }
    public string? Name { get; set; }
}

/// <summary>
/// Links a carrier submission to the Flex response it came from, by GUID only.
/// </summary>
public class CarrierSubmission
{
    public Guid CarrierSubmissionGuid { get; set; }
    public Guid FlexResponseGuid { get; set; }
}

public class ClaimsTemplate
{
    public int Id { get; set; }
    public string? DataTarget { get; set; }
    public string? TemplateName { get; set; }
    public string? ClaimTemplateClean { get; set; }
}

public class ClassOfBusiness
{
    public Guid ClassOfBusinessGuid { get; set; }
    public string? CobName { get; set; }
    public string? NaicsCode { get; set; }
}

/// <summary>
/// Groups experts under a class-of-business name, matched by text rather than by
/// ClassOfBusinessGuid.
/// </summary>
public class CobExperts
{
    public string? CobName { get; set; }
    public List<Employee> Experts { get; set; } = new();
}

public class Company
{
    public Guid CompanyGuid { get; set; }
}

public class DesktopSoftwareVersion
{
    public Guid DesktopSoftwareVersionGuid { get; set; }
    public int DesktopSoftwareId { get; set; }
    public string? MachineName { get; set; }
}

public class DocInfo
{
    public Guid DocInfoGuid { get; set; }
    public Guid SourceGuid { get; set; }
    public string? DocName { get; set; }
    public string? Path { get; set; }
    /// <summary>
    /// Starts as an empty array, so a document whose bytes were never loaded reads as zero bytes,
    /// not null.
    /// </summary>
    public byte[] StreamData { get; set; } = Array.Empty<byte>();
}

public class Employee
{
    public Guid EmployeeGuid { get; set; }
    public string? EmployeeName { get; set; }
    public string? Login { get; set; }
    public string? PhoneNumber { get; set; }
    public string? WebPhotoUrl { get; set; }
    public bool IsOnline { get; set; }
}

public class ePayPolicy
{
    public string? PaymentUrl { get; set; }
}

public class Evaluator
{
    public Guid EvaluatorGuid { get; set; }
    public string? EvaluatorName { get; set; }
}

/// <summary>
/// Belongs to an Evaluator through EvaluatorGuid.
/// </summary>
public class EvaluatorUser
{
    public Guid EvaluatorUserGuid { get; set; }
    public Guid EvaluatorGuid { get; set; }
    public string? EvaluatorUserName { get; set; }
}

/// <summary>
/// Every amount is a decimal. Nothing here derives InvoiceTotal from premium, fees and taxes, so
/// each total holds whatever value the sender set.
/// </summary>
public class FlexOption
{
    public string? CarrierName { get; set; }
    public string? LimitLabel { get; set; }
    public string? DeductibleLabel { get; set; }
    public bool IsSelected { get; set; }
    public decimal OptionPremium { get; set; }
    public decimal FeeTotal { get; set; }
    public decimal TaxTotal { get; set; }
    public decimal InvoiceTotal { get; set; }
}

/// <summary>
/// Carries the premium figures and two lists of the same option type, Options and OptionsToDelete,
/// which are kept separate and both start empty.
/// </summary>
public class FlexRating
{
    public Guid FlexResponseGuid { get; set; }
    public Guid PolicyProspectGuid { get; set; }
    public decimal QuickRaterPremium { get; set; }
    public decimal BasePremium { get; set; }
    public string? BasePremiumBreakdown { get; set; }
    public string? Diagnostics { get; set; }
    public List<FlexOption> Options { get; set; } = new();
    public List<FlexOption> OptionsToDelete { get; set; } = new();
}

/// <summary>
/// Links a saved response to its Flex definition number, the security account that saved it and a
/// policy prospect.
/// </summary>
public class FlexResponse
{
    public Guid FlexResponseGuid { get; set; }
    public int FlexDefinitionId { get; set; }
    public Guid SavedBySecurityAccountGuid { get; set; }
    public Guid PolicyProspectGuid { get; set; }
}

/// <summary>
/// A join record that pairs a Flex response with a path recording, so one response can relate to
/// several recordings and the reverse.
/// </summary>
public class FlexResponseLink
{
    public Guid FlexResponseLinkGuid { get; set; }
    public Guid FlexResponseGuid { get; set; }
    public Guid PathRecordingGuid { get; set; }
}

/// <summary>
/// Bundles a Flex response's ratings with its FlexLibrary question set and answer set; all three
/// start as new instances, so none is null after construction.
/// </summary>
public class FlexResponseSaveState
{
    public Guid FlexResponseGuid { get; set; }
    public Guid PolicyProspectGuid { get; set; }
    public bool IsRenewal { get; set; }
    public List<NewFlexRatingContainer> Ratings { get; set; } = new();
    public FlexQuestionSet Questions { get; set; } = new();
    public FlexAnswerSet Answers { get; set; } = new();
}

/// <summary>
/// Bingo data chains by key: a game points to an invite link, GameCard joins a game to a
/// BingoPlayer, and GameCardTile points back to its card.
/// </summary>
public class Game
{
    public Guid GameGuid { get; set; }
    public Guid InviteLinkGuid { get; set; }
    public int GameStateId { get; set; }
    public int GameTypeId { get; set; }
}

public class GameCard
{
    public Guid GameCardGuid { get; set; }
    public Guid GameGuid { get; set; }
    public Guid BingoPlayerGuid { get; set; }
}

public class GameCardTile
{
    public Guid GameCardTileGuid { get; set; }
    public Guid GameCardGuid { get; set; }
}

public class Insured
{
    public Guid InsuredGuid { get; set; }
    public string? Name { get; set; }
    public string? Address { get; set; }
    public string? ZipCode { get; set; }
}

public class InviteLink
{
    public Guid InviteLinkGuid { get; set; }
    public Guid AccountGuid { get; set; }
    /// <summary>
    /// DateTimeOffset keeps the offset, so expiry comparisons work on the UTC instant whatever zone
    /// produced the value.
    /// </summary>
    public DateTimeOffset InviteExpiredZoned { get; set; }
    public int InviteLinkTypeId { get; set; }
    /// <summary>
    /// Free-form string pairs that start empty; lookups use the default string comparer, which is
    /// ordinal and case-sensitive, so "Id" and "id" are different keys.
    /// </summary>
    public Dictionary<string, string> LinkParams { get; set; } = new();
    public string? LinkTokenHash { get; set; }
    public string? InviteUrl { get; set; }
}

public class Location
{
    public Guid LocationGuid { get; set; }
}

public class MessageModel
{
    public Guid MessageGuid { get; set; }
}

public class PathfinderAccountInsured
{
    public Guid AgentGuid { get; set; }
    public string? InsuredName { get; set; }
}

public class PathfinderCampaign
{
    public Guid PathfinderCampaignGuid { get; set; }
}

public class PathfinderModuleSet
{
    public Guid PathfinderModuleSetGuid { get; set; }
}

public class PathfinderModuleSetCobSituation
{
    public Guid ClassOfBusinessGuid { get; set; }
    public int PathfinderSituationId { get; set; }
}

public class PathfinderSituation
{
    public int PathfinderSituationId { get; set; }
    public Guid CobGuid { get; set; }
}

public class PathRecording
{
    public Guid PathRecordingGuid { get; set; }
    public Guid AgentGuid { get; set; }
}

public class Preference
{
    public int PreferenceSetId { get; set; }
}

/// <summary>
/// Links one process instance to an Assessed party, an Evaluator and a preferred ClassOfBusiness,
/// all by GUID.
/// </summary>
public class ProcessInstance
{
    public Guid ProcessInstanceGuid { get; set; }
    public Guid AssessedGuid { get; set; }
    public Guid EvaluatorGuid { get; set; }
    public Guid PreferredClassOfBusinessGuid { get; set; }
}

public class SiteUrl
{
    public int SiteProjectId { get; set; }
}

public class State
{
    public string? StateName { get; set; }
}
