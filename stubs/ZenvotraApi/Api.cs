// Stand-in for the ZENVOTRA REST API: the endpoint table (all 221 rows) and the request dispatch.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Primitives;

namespace ZenvotraApi;

/// <summary>One row of the table: pattern G1 get one, G2 filtered list (G2s: unknown parameters search), G3 all, S singleton,
/// U upsert, UM upsert many, D delete, X computed; entity[:key]; kind obj|list|bool|num; aliases param=prop|prop.</summary>
public sealed record Row(string Path, string Pattern, string Entity, string? Key, string Kind, Dictionary<string, string[]> Aliases);

public sealed partial class Api(Store store, ILogger<Api> log)
{
    // Controller/Action                                               Pat Entity[:key]                                 Kind Aliases
    const string Table = """
        Account/CreateAccount                                              X   Account                                      bool
        Account/CreateAccountLoginAudit                                    U   AccountLoginAudit:accountLoginAuditGuid      bool
        Account/DisableOrEnableAccount                                     X   Account                                      bool
        Account/GetAccount                                                 G1  Account                                      obj
        Account/HasUserSignedInBefore                                      X   AccountLoginAudit                            bool
        Acord/ScanAcordDoc                                                 G1  Acord                                        obj
        Acord/ScanAcordDocFromBytes                                        X   Acord                                        obj
        AgencyLicense/CreateAgencyLicenseAsync                             U   AgencyLicense                                bool
        AgencyLicense/GetAgencyLicenseAsync                                G1  AgencyLicense                                obj
        AgencyLicense/UpdateAgencyLicenseAsync                             U   AgencyLicense                                bool
        Agent/CreateAgent                                                  U   Agent                                        bool
        Agent/GetAgent                                                     G1  Agent                                        obj
        Agent/GetAgentByEmail                                              G1  Agent                                        obj  emailAddress=agentEmail
        Agent/GetAgentForPathfinder                                        G1  Agent                                        obj  agentGuid=accountGuid
        Agent/GetAgentResetLink                                            X   InviteLink                                   obj
        Agent/GetEditableActiveAgentsByLocation                            G2  Agent                                        list
        Agent/UpdateMostRecentProducerEmployee                             U   Agent                                        bool
        Agent/UpdateSettings                                               U   Agent                                        bool
        ApiKey/GetApiKeyByName                                             G1  ApiKey                                       obj
        ApiKey/GetApiKeyByOwner                                            G1  ApiKey                                       obj
        ApiKey/UpdateApiKeyValue                                           U   ApiKey                                       bool
        Assessed/AddAssessed                                               U   Assessed                                     bool
        Assessed/GetAllActiveAssessed                                      G3  Assessed                                     list
        Assessed/GetAssessedByGuid                                         G1  Assessed                                     obj
        Assessed/GetAssessedByNameAndAddress                               G1  Assessed                                     obj  name=assessedName address=address1
        Assessed/UpdateAssessed                                            U   Assessed                                     bool
        Authentication/ChangePassword                                      X   SignInAccount                                obj
        Authentication/Login                                               X   SignInAccount                                obj
        Authentication/TokenLogin                                          X   InviteLink                                   obj
        Authorization/RefreshJwt                                           X   SignInAccount                                obj
        Authorization/SignUpRequest                                        U   SignUpModel:signUpModelGuid                  bool
        BingoPlayer/AddBingoPlayer                                         U   BingoPlayer                                  bool
        BingoPlayer/GetAll                                                 G3  BingoPlayer                                  list
        BingoPlayer/GetBingoPlayerByGuid                                   G1  BingoPlayer                                  obj
        BingoPlayer/GetByGame                                              G2  BingoPlayer                                  list
        BingoPlayer/GetByNameSearch                                        G2s BingoPlayer                                  list
        BingoPlayer/UpdateBingoPlayer                                      U   BingoPlayer                                  bool
        CarrierProgram/GetAllCarrierPrograms                               G3  CarrierProgram                               list
        CarrierSubmission/CreateOfflineSubmission                          X   CarrierSubmission                            obj
        Category/GetAllCategories                                          G3  Category                                     list
        ClaimsTemplate/GetForFrontEnd                                      G3  ClaimsTemplate                               list
        ClassOfBusiness/GetAllCobsByNaics                                  G2s ClassOfBusiness                              list
        ClassOfBusiness/GetAllCobsBySearchTerm                             G2s ClassOfBusiness                              list cobGuid=classOfBusinessGuid
        ClassOfBusiness/GetCobsForMiniSurvey                               G3  ClassOfBusiness                              list
        Company/GetCompanyWithLicensesAsync                                G1  Company                                      obj
        Company/GetNextAgencyNewtonCodeSuffix                              X   Company                                      num
        Company/SaveCompany                                                U   Company                                      bool
        CoverageIssue/GetAllCoveageIssues                                  G3  CoverageIssue                                list
        CoverageIssue/GetForCoverageVerifierByProcessAndRequirementGroup   G2  CoverageVerifierCoverageIssue                list
        CoverageIssue/GetForCoverageVerifierByRequirementGroup             G2  CoverageVerifierCoverageIssue                list
        CoverageIssueStatus/GetAllCoveageIssueStatuses                     G3  CoverageIssueStatus                          list
        DesktopSoftwareVersion/AddLog                                      U   DesktopSoftwareVersion:desktopSoftwareVersionGuid obj
        DesktopSoftwareVersion/GetActiveUsers                              G2  DesktopSoftwareVersion                       list softwareId=desktopSoftwareId
        DesktopSoftwareVersion/GetUserVersion                              G1  DesktopSoftwareVersion                       obj
        DirectSend/SendEmail                                               X   DirectSendLog                                obj
        Doc/ArchiveDoc                                                     U   DocModel:docGuid                             obj
        Doc/DownloadFile                                                   X   DocModel                                     obj
        Doc/GenerateFederatedQuoteDoc                                      X   DocModel:docGuid                             obj
        Doc/GetAgencyLogoAsync                                             G1  DocModel                                     obj  agencyGuid=sourceGuid
        Doc/GetAllDocsBySourceGuid                                         G2  DocModel                                     list
        Doc/GetDocAsync                                                    G1  DocModel                                     obj
        Doc/GetDocBySourceAndName                                          G1  DocModel                                     obj
        Doc/GetFullFilePathBySourceAndName                                 X   DocModel                                     obj
        Doc/RenameDoc                                                      U   DocModel:docGuid                             obj
        Doc/UploadDoc                                                      U   DocModel:docGuid                             obj
        DocInfo/AddDocToFileSystem                                         U   DocInfo                                      bool
        DocInfo/AddStreamToFilesystem                                      U   DocInfo                                      bool
        DocInfo/CreatePdfFromHtml                                          X   DocInfo                                      obj
        DocInfo/CreatePdfFromHtmlAndSave                                   X   DocInfo                                      obj
        DocInfo/DeleteDocAsync                                             D   DocInfo                                      obj
        DocInfo/GenerateBidSummary                                         X   DocInfo                                      obj
        DocInfo/GetDocInfoByGuid                                           G2  DocInfo                                      list
        DocInfo/GetDocStorePath                                            S   DocStorePath                                 obj
        DocInfo/GetSalesAndMarketingFoldersAndDocs                         G3  DocInfo                                      list
        DocInfo/RenameDocAsync                                             U   DocInfo                                      obj
        Employee/GetCobExperts                                             X   CobExperts                                   obj
        Employee/GetWebsiteEmployeeBios                                    G3  Employee                                     list
        ePayPolicy/GetPaymentUrl                                           X   ePayPolicy                                   obj
        ePayPolicy/GetTestPaymentUrl                                       X   ePayPolicy                                   obj
        EroDoc/GetDocsAsync                                                S   BrandedEroRequestFormModel                   obj
        ErrorLog/AddErrorLogAsync                                          X   ErrorLog                                     num
        EvaluateCvDocs/RunDocEvaluations                                   X   EvaluateCvDocsResult                         obj
        Evaluator/AddEvaluator                                             U   Evaluator                                    bool
        Evaluator/UpdateEvaluator                                          U   Evaluator                                    bool
        Evaluator/GetEvaluatorByGuid                                       G1  Evaluator                                    obj
        Evaluator/GetEvaluatorByName                                       G1  Evaluator                                    obj
        EvaluatorUser/AddEvaluatorUser                                     U   EvaluatorUser                                bool
        EvaluatorUser/GetAllByCompany                                      G2  EvaluatorUser                                list
        EvaluatorUser/GetDashboardCvDataByEvaluatorUser                    G1  DashboardCvData                              obj
        EvaluatorUser/GetEvaluatorUserByGuid                               G1  EvaluatorUser                                obj
        EvaluatorUser/GetEvaluatorUserByName                               G1  EvaluatorUser                                obj
        EvaluatorUser/UpdateEvaluator                                      U   EvaluatorUser                                bool
        FlexDefinition/AddAnswer                                           X   FlexResponseSaveState                        bool
        FlexDefinition/DeleteAnswer                                        X   FlexResponseSaveState                        bool
        FlexDefinition/GetPublished                                        G3  FlexDefinitionModel                          list
        FlexDefinition/UpdateCalculatedFields                              X   FlexResponseSaveState                        bool
        FlexRating/CreateManualSubmission                                  X   FlexRating                                   obj
        FlexRating/GenerateSelectedOptions                                 U   FlexRating:flexResponseGuid                  obj
        FlexRating/GetPricing                                              X   FlexRating                                   obj
        FlexRating/UpdateAppPdf                                            X   FlexRating                                   obj
        FlexRating/UpdateFlexPdfs                                          X   FlexRating                                   obj
        FlexRating/UpdateQuotePdf                                          X   FlexRating                                   obj
        FlexResponse/AddNewResponse                                        U   FlexResponse                                 obj
        FlexResponse/GetByLinkingGuid                                      X   FlexResponse                                 obj
        FlexResponse/GetFlexResponseByGuid                                 G1  FlexResponse                                 obj
        FlexResponseLink/CreateNewResponseLink                             U   FlexResponseLink                             obj
        FlexResponseLink/GetFlexResponseLink                               G1  FlexResponseLink                             obj
        FlexResponseLink/UpdateFlexResponseLink                            U   FlexResponseLink                             bool
        FlexResponseSaveState/CopyProjectSurveyAndAllInfo                  X   FlexResponseSaveState                        obj
        FlexResponseSaveState/GetAllFlexResponseSaveStateByPolicyProspectGuid G2  FlexResponseSaveState                        list
        FlexResponseSaveState/GetFlexResponseSaveState                     G1  FlexResponseSaveState                        obj
        FlexResponseSaveState/GetFlexResponseSaveStateByPolicyProspectGuid G1  FlexResponseSaveState                        obj
        FlexResponseSaveState/SaveFlexResponseSaveState                    U   FlexResponseSaveState:flexResponseGuid       obj
        FlexResponseSaveState/UpdateInsured                                X   FlexResponseSaveState                        obj
        Form/GetAllForms                                                   G3  Form                                         list
        Form/GetAllFormsForOcrInCplProgram                                 G3  Form                                         list
        FormCoverageIssue/GetByFormNumbers                                 G2  FormCoverageIssue                            list formNumbers=formNumber
        Game/AddGame                                                       U   Game                                         bool
        Game/GetAllGames                                                   G3  Game                                         list
        Game/GetByGameState                                                G2  Game                                         list
        Game/GetByGameType                                                 G2  Game                                         list
        Game/GetGameByGuid                                                 G1  Game                                         obj
        Game/GetGameByInviteLink                                           G2  Game                                         list
        Game/GetHomePageModel                                              X   Game                                         obj
        Game/UpdateGame                                                    U   Game                                         bool
        GameCard/AddGameCard                                               U   GameCard                                     bool
        GameCard/GetGameCardByGuid                                         G1  GameCard                                     obj
        GameCard/GetGameCardsByGame                                        G2  GameCard                                     list
        GameCard/GetGameCardsByPlayer                                      G2  GameCard                                     list
        GameCard/UpdateGameCard                                            U   GameCard                                     bool
        GameCardTile/AddGameCardTile                                       U   GameCardTile                                 bool
        GameCardTile/GetGameCardTileByGuid                                 G1  GameCardTile                                 obj
        GameCardTile/GetGameCardTilesByGameCard                            G2  GameCardTile                                 list
        GameCardTile/UpdateGameCardTile                                    U   GameCardTile                                 bool
        Insured/GetByAgentAndSearchTerm                                    G2s PathfinderAccountInsured                     list
        Insured/GetInsured                                                 G1  Insured                                      obj
        Insured/GetInsuredInfoForPathFinderAccounts                        G2  PathfinderAccountInsured                     list
        Insured/GetMatchingInsureds                                        G2s Insured                                      list
        InsuredUser/GetInsuredUserByGuid                                   G1  InsuredUser                                  obj
        InviteLink/CreateNewInviteLink                                     U   InviteLink                                   obj
        InviteLink/GetInviteLink                                           G1  InviteLink                                   obj
        InviteLink/GetKatoBindCoverageWarrantyFromFlex                     X   InviteLink                                   obj
        InviteLink/SetPassword                                             X   InviteLink                                   obj
        IssueRequirement/GetByRequirementGroupGuid                         G2  IssueRequirement                             list
        Kato/BindCoverage                                                  G1  KatoBindingCoverageModel                     obj
        Kato/CoverageConsiderations                                        G1  KatoCoverageConsiderationsModel              obj
        Kato/DCATAnalysis                                                  G1  KatoDCATAnalysisModel                        obj
        Kato/GenerateProposal                                              G1  KatoAgentSelectionModel                      obj
        Kato/GetForInsured                                                 G1  KatoInsuredModel                             obj
        Kato/GetForInsuredSimplified                                       G1  KatoInsuredModel                             obj
        Kato/GetForProposalPage                                            G1  KatoAgentSelectionModel                      obj
        Kato/GetTableOfContent                                             G1  KatoTableOfContentModel                      obj
        Kato/LearnMore                                                     G1  KatoLearnMoreModel                           obj
        Kato/QuoteOptions                                                  G1  KatoQuoteOptionsModel                        obj
        Kato/RiskManagement                                                G1  KatoRiskManagementModel                      obj
        Kato/SaveBindCoverageSelection                                     X   KatoSelectedContent                          obj
        Kato/SaveQuoteSelections                                           X   KatoSelectedContent                          obj
        Kato/SaveSelection                                                 X   KatoSelectedContent                          obj
        Kato/UpdateSelectedOptions                                         X   KatoSelectedContent                          bool
        Location/CreateLocation                                            U   Location                                     bool
        Location/GetLocation                                               G1  Location                                     obj
        Location/UpdateLocation                                            U   Location                                     bool
        Message/CreateNewDirectMessage                                     U   MessageModel:messageGuid                     obj
        NearestNeighbor/GetNeighbors                                       G2  NearestNeighbor                              list
        OnlineArticle/GetArticle                                           G1  OnlineArticle                                obj  articleGuid=onlineArticleGuid
        OnlineArticle/GetForPathfinder                                     G2  OnlineArticle                                list
        OnlineArticle/GetOnlineArticlesByPublishType                       G2  OnlineArticle                                list
        OnlineArticle/GetUnreadOnlineNewsArticles                          X   OnlineArticle                                list
        OnlineArticleViewed/ClearUnReadNotificationsByPublishLocation      X   OnlineArticleViewed                          bool
        OnlineArticleViewed/CreateOnlineArticleViewEntry                   X   OnlineArticleViewed                          bool
        PathfinderCampaign/GetPathfinderCampaign                           G1  PathfinderCampaign                           obj
        PathfinderCampaign/GetPathfinderCampaignAsync                      G1  PathfinderCampaign                           obj
        PathfinderModuleSet/GetPathfinderModuleSet                         G1  PathfinderModuleSet                          obj
        PathfinderModuleSet/GetPathfinderModuleSetAsync                    G1  PathfinderModuleSet                          obj  destinationPathfinderModuleSetGuid=pathfinderModuleSetGuid
        PathfinderModuleSetCobSituation/Get                                G1  PathfinderModuleSetCobSituation              obj
        PathfinderRecording/AddPathRecording                               U   PathRecording                                bool
        PathfinderRecording/ArchivePathRecording                           U   PathRecording                                bool
        PathfinderRecording/GetAllRecordings                               G3  PathRecording                                list
        PathfinderRecording/GetAllRecordingsByAgent                        G2  PathRecording                                list
        PathfinderRecording/GetRecording                                   G1  PathRecording                                obj
        PathfinderSituation/GetAllSituationsByCob                          G2  PathfinderSituation                          list cobGuid=classOfBusinessGuid
        Preference/GetCurrentSet                                           S   Preference                                   obj
        Preference/GetPreferenceById                                       G1  Preference                                   obj
        ProcessInstance/AddProcessInstance                                 U   ProcessInstance                              bool
        ProcessInstance/CreateAllProcessInstancesAndHistory                U   CreateAllProcessInstancesAndHistoryParams:requestGuid bool
        ProcessInstance/CreateInviteToUploadPolicyLink                     X   InviteLink                                   obj
        ProcessInstance/GetForZenvotraView                                 G3  ProcessInstance                              list
        ProcessInstance/GetForZenvotraViewDrillDown                        G1  ProcessInstance                              obj
        ProcessInstance/GetProcessInstanceByAssessed                       G1  ProcessInstance                              obj
        ProcessInstance/GetProcessInstanceByGuid                           G1  ProcessInstance                              obj
        ProcessInstance/GetProcessInstancesByEvaluator                     G2  ProcessInstance                              list
        ProcessInstance/UpdateProcessInstance                              U   ProcessInstance                              bool
        ProcessInstance/UpdateProcessInstanceStatusAndAddHistory           U   ProcessInstance                              bool
        ProcessInstanceDoc/AddProcessInstanceDoc                           U   ProcessInstanceDoc                           bool
        ProcessInstanceDoc/AddProcessInstanceDocs                          UM  ProcessInstanceDoc                           bool
        ProcessInstanceDoc/GetDocsByProcessInstance                        G2  ProcessInstanceDoc                           list
        ProcessInstanceDoc/GetProcessInstanceDocByGuids                    G1  ProcessInstanceDoc                           obj
        ProcessInstanceDoc/UpdateProcessInstanceDoc                        U   ProcessInstanceDoc                           bool
        ProcessInstanceForm/AddFormsToProcessInstance                      X   ProcessInstanceForm                          bool
        ProcessInstanceForm/BulkAddScores                                  X   ProcessInstance                              bool
        ProcessInstanceForm/GetFormsForProcess                             G2  ProcessInstanceForm                          list
        ProcessInstanceForm/GetProcessInstanceFormByGuid                   G1  ProcessInstanceForm                          obj
        ProcessInstanceForm/GetProcessInstanceFormsWithIssuesFetched       G2  ProcessInstanceForm                          list
        ProcessInstanceForm/RemoveFormsFromProcessInstance                 D   ProcessInstanceForm                          bool formGuids=formGuid
        ProcessRequirementGroup/AddProfileIssueRequirementAndStatus        U   ProfileIssueRequirementAndStatus             bool
        ProcessRequirementGroup/DeleteProcessRequirementGroupAndChildren   D   ProcessRequirementGroup                      bool
        ProcessRequirementGroup/GetAllProcessRequirementGroups             G3  ProcessRequirementGroup                      list
        ProcessRequirementGroup/GetProcessRequirementGroupsByProcess       G2  ProcessRequirementGroup                      list
        ProcessRequirementGroup/UpdateProcessRequirementGroupAndIssues     U   ProfileIssueRequirementAndStatus             bool
        ReportCard/BuildReportCard                                         X   ReportCardViewModelCollection                obj
        ReportCard/BuildReportCardDetails                                  X   ReportCardDetailsViewModel                   obj  profiledId=profileId
        RequirementGroup/GetAllRequirementGroups                           G3  RequirementGroup                             list
        SiteUrl/GetSiteUrlBySiteProjectId                                  G1  SiteUrl                                      obj
        State/GetAllStates                                                 G3  State                                        list
        VettingProcess/GetAllVeriforceVerificationProfiles                 S   VerificationProfileCollection                obj
        VettingProcess/GetVettingProcessById                               G1  VettingProcess                               obj
        VettingProcess/UpdateVettingProcess                                U   VettingProcess:processId                     bool
        VettingProcess/VettingProcessQuickCreate                           X   VettingProcess                               obj
        WebEvent/GetWebEventsAsync                                         S   WebEventViewModelCollection                  obj
        WebEvent/SaveRequest                                               U   WebEventOnDemandViewModel:webEventOnDemandViewModelGuid bool
        WordPuzzle/GetWordPuzzleAsync                                      X   WordPuzzle                                   obj
        """;

    public static readonly IReadOnlyDictionary<string, Row> Rows = Table.Split('\n', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
        .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        .Select(c => new Row(c[0], c[1], c[2].Split(':')[0], c[2].Split(':').ElementAtOrDefault(1), c[3],
            c.Skip(4).Select(a => a.Split('=')).ToDictionary(a => a[0], a => a[1].Split('|'), StringComparer.OrdinalIgnoreCase)))
        .ToDictionary(r => r.Path, StringComparer.OrdinalIgnoreCase);

    public async Task HandleAsync(HttpContext ctx, string path)
    {
        if (!Rows.TryGetValue(path, out var row))
        {
            ctx.Response.StatusCode = StatusCodes.Status404NotFound;
            await ctx.Response.WriteAsJsonAsync(new { error = $"The stand-in has no endpoint /Api/{path}" });
            return;
        }
        var r = new Req(ctx, row, await ReadBodyAsync(ctx.Request));
        string json;
        lock (store.Sync)
        {
            JsonNode? result = null;
            try { result = Run(r); }
            catch (Exception ex) { log.LogWarning(ex, "Stand-in /Api/{Path} failed; answering the empty {Kind}", path, row.Kind); }
            json = (result ?? Empty(row.Kind)).ToJsonString(Output);
        }
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(json);
    }

    static readonly JsonSerializerOptions Output = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static JsonNode Empty(string kind) => kind switch
    {
        "list" => new JsonArray(), "bool" => false, "num" => 0, _ => new JsonObject(),
    };

    static async Task<JsonNode?> ReadBodyAsync(HttpRequest request)
    {
        var text = await new StreamReader(request.Body).ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(text)) return null;
        try { return Store.Norm(JsonNode.Parse(text)); }
        catch (JsonException) { return JsonValue.Create(text); }
    }

    JsonNode? Run(Req r)
    {
        var (e, key) = (r.Row.Entity, r.Row.Key);
        switch (r.Row.Pattern)
        {
            case "G1": return Match(r).FirstOrDefault();
            case "G2": case "G2s": return Arr(Match(r, search: r.Row.Pattern == "G2s"));
            case "G3": return Arr(store.All(e));
            case "S": return store.All(e).FirstOrDefault();
            case "U": return Done(r, store.Upsert(e, r.Obj, key));
            case "UM":
                var items = r.Body as JsonArray ?? r.Obj.Select(p => p.Value).OfType<JsonArray>().FirstOrDefault() ?? [];
                foreach (var item in items.OfType<JsonObject>().ToList()) store.Upsert(e, (JsonObject)item.DeepClone(), key);
                return true;
            case "D" when r.Body is JsonObject b:
                var k = key ?? store.KeyName(e, b);
                store.Delete(e, d => Store.Eq(d, k, Store.Text(b[k])));
                return Done(r, b);
            case "D":
                var hits = Match(r, strict: true).ToHashSet();
                store.Delete(e, hits.Contains);
                return true;
            default: return computed[r.Row.Path](r);
        }
    }

    IEnumerable<JsonObject> Match(Req r, bool strict = false, bool search = false) =>
        store.Match(r.Row.Entity, r.Query, r.Row.Aliases, strict, search);

    static JsonNode Done(Req r, JsonObject doc) => r.Row.Kind == "bool" ? true : doc;

    /// <summary>A new array of copies (stored documents stay unparented).</summary>
    static JsonArray Arr(IEnumerable<JsonNode?> items) => new(items.Select(i => i?.DeepClone()).ToArray());
}

/// <summary>One request: its row, query and normalized JSON body.</summary>
public sealed class Req(HttpContext ctx, Row row, JsonNode? body)
{
    public Row Row => row;
    public JsonNode? Body => body;
    public IEnumerable<KeyValuePair<string, StringValues>> Query => ctx.Request.Query;
    public string? Q(string name) => ctx.Request.Query.TryGetValue(name, out var v) ? v.FirstOrDefault() : null;
    /// <summary>The body object (a new empty one when the body is no object).</summary>
    public JsonObject Obj => body as JsonObject ?? new JsonObject(Store.Opts);
    /// <summary>A bare JSON value body (a Guid is sent as a JSON string) as text.</summary>
    public string? Text => body is JsonValue ? Store.Text(body) : null;
    public string BaseUrl => $"{ctx.Request.Scheme}://{ctx.Request.Host}";
    public string? Bearer => ctx.Request.Headers.Authorization.FirstOrDefault()?.Split(' ').Last();
}
