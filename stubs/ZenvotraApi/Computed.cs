// Stand-in for the ZENVOTRA REST API: the answers of the rows that fit no pattern (X in the table), computed plainly
// from the request and the store; sign-in checks the stored SignInAccount documents.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Primitives;

namespace ZenvotraApi;

public sealed partial class Api
{
    static readonly StringComparison IC = StringComparison.OrdinalIgnoreCase;

    Dictionary<string, Func<Req, JsonNode?>>? _computed;
    Dictionary<string, Func<Req, JsonNode?>> computed => _computed ??= new(StringComparer.OrdinalIgnoreCase)
    {
        // Sign-in and accounts
        ["Authentication/Login"] = r => User(store.Find("SignInAccount", d => Store.Eq(d, "email", Str(r.Obj, "email")) && Active(d)
            && Str(d, "password") == First(r.Obj, "passwordHash", "password"))),
        ["Authentication/TokenLogin"] = r => store.Find("InviteLink", d => Store.Eq(d, "inviteLinkGuid", Str(r.Obj, "inviteLinkGuid"))
            && Store.Eq(d, "tokenGuid", Str(r.Obj, "tokenGuid")) && !Expired(d)) is { } link
            ? User(Account("accountGuid", Str(link, "accountGuid")) ?? link) : User(null),
        ["Authorization/RefreshJwt"] = r => User(Account("email", Str(r.Obj, "userName"))),
        ["Authentication/ChangePassword"] = r =>
        {
            var b = r.Obj;
            var acct = Account("email", First(b, "email", "userName")) ?? Account("accountGuid", Str(b, "accountGuid"))
                ?? Account("accountGuid", Str(store.Find("SignInToken", t => Store.Eq(t, "jwtToken", r.Bearer)), "accountGuid"));
            var (current, next, confirm) = (First(b, "currentPassword", "oldPassword", "password"), First(b, "newPassword"), First(b, "confirmPassword", "verifyNewPassword"));
            var error = acct is null ? "No account matches the request." : next == "" ? "No new password was given."
                : confirm != "" && confirm != next ? "The new passwords differ." : current != "" && current != Str(acct, "password") ? "The current password is wrong." : null;
            if (error is null) acct!["password"] = next;
            return O(("success", error is null), ("message", error ?? "The password was changed."));
        },
        ["Account/CreateAccount"] = r => !Store.IsEmpty(r.Body) && store.Upsert("Account", O(("accountGuid", ""), ("agentGuid", G(r.Text)), ("isActive", true), ("createdZoned", Now()))) is not null,
        ["Account/DisableOrEnableAccount"] = r =>
        {
            var g = r.Q("agentGuid") ?? r.Text;
            var hits = new[] { "Account", "Agent", "SignInAccount" }.SelectMany(store.All).Where(d => Store.Eq(d, "agentGuid", g) || Store.Eq(d, "accountGuid", g)).ToList();
            hits.ForEach(d => d["isActive"] = !"false".Equals(r.Q("status"), IC));
            return hits.Count > 0;
        },
        ["Account/HasUserSignedInBefore"] = r => store.All("AccountLoginAudit").Any(d => Store.Eq(d, "accountGuid", r.Q("accountGuid"))
            && Store.Eq(d, "source", r.Q("sourceWebsite")) && Str(d, "wasSuccess") != "false"),
        ["Agent/GetAgentResetLink"] = r => Link(r, O(("accountGuid", G(r.Q("agentGuid"))))),
        ["InviteLink/SetPassword"] = r =>
        {
            var b = r.Obj;
            var link = store.Find("InviteLink", d => Store.Eq(d, "inviteLinkGuid", Str(b, "inviteLinkGuid")) && !Expired(d));
            var acct = Account("accountGuid", Str(link, "accountGuid"));
            var error = link is null ? "The invite link is unknown or expired." : acct is null ? "No account matches the invite link."
                : Str(b, "newPassword") == "" ? "No new password was given." : Str(b, "newPassword") != Str(b, "verifyNewPassword") ? "The passwords differ." : null;
            if (error is null) acct!["password"] = Str(b, "newPassword");
            return O(("accountGuid", G(Str(b, "accountGuid"))), ("inviteLinkGuid", G(Str(b, "inviteLinkGuid"))), ("success", error is null), ("message", error ?? "The password was accepted."));
        },
        ["InviteLink/GetKatoBindCoverageWarrantyFromFlex"] = r =>
        {   // the caller passes a FlexResponseGuid as inviteLinkGuid
            var link = Link(r, O(("flexResponseGuid", G(r.Q("inviteLinkGuid"))), ("warrantyModuleSetGuid", G(r.Q("warrantyModuleSetGuid")))));
            link["inviteUrl"] = $"{r.BaseUrl}/Kato/Warranty/{Str(link, "inviteLinkGuid")}?moduleSet={r.Q("warrantyModuleSetGuid")}";
            return link;
        },
        ["ProcessInstance/CreateInviteToUploadPolicyLink"] = r => Link(r, Scalars(r.Obj)) is var l
            ? O(("inviteLinkGuid", C(l, "inviteLinkGuid")), ("inviteUrl", C(l, "inviteUrl")), ("success", true)) : null,

        // Pricing and submissions: the stored FlexRating of the flex response, no rating engine
        ["FlexRating/GetPricing"] = r => Rating(r.Q("flexResponseGuid")),
        ["FlexRating/UpdateQuotePdf"] = r => Rating(r.Q("flexResponseGuid") ?? r.Text),
        ["FlexRating/UpdateAppPdf"] = r => Rating(r.Q("flexResponseGuid") ?? r.Text),
        ["FlexRating/UpdateFlexPdfs"] = r => Rating(r.Q("flexResponseGuid") ?? r.Text),
        ["FlexRating/CreateManualSubmission"] = r => store.Find("FlexRating", d => Store.Eq(d, "flexResponseGuid", r.Text))
            ?? store.Upsert("FlexRating", Rating(r.Text), "flexResponseGuid"),
        ["CarrierSubmission/CreateOfflineSubmission"] = r => store.Upsert("CarrierSubmission",
            O(("carrierSubmissionGuid", ""), ("flexResponseGuid", G(r.Q("flexResponseGuid"))), ("createdZoned", Now()))),

        // Flex survey answers: kept in the stored FlexResponseSaveState (answers.flexAnswers, nested by childAnswers)
        ["FlexDefinition/AddAnswer"] = r =>
        {
            if (r.Body is not JsonArray answers) return false;
            foreach (var group in answers.OfType<JsonObject>().GroupBy(a => Str(a, "flexResponseGuid")))
                if (Answers(group.Key, create: true) is { } list) Merge(list, group); else return false;
            return true;
        },
        ["FlexDefinition/DeleteAnswer"] = r => Answers(Str(r.Obj, "flexResponseGuid"), create: false) is { } list && Remove(list, r.Obj),
        ["FlexDefinition/UpdateCalculatedFields"] = r => SaveState(Str(r.Obj, "flexResponseGuid")) is not null,
        ["FlexResponseSaveState/UpdateInsured"] = r =>
        {
            var frg = Str(r.Obj, "flexResponseGuid");
            if (Answers(frg, create: true) is null) return null;
            var state = SaveState(frg)!;
            state["insuredGuid"] = C(r.Obj, "insuredGuid");
            return state;
        },
        ["FlexResponseSaveState/CopyProjectSurveyAndAllInfo"] = r =>
        {
            if (store.Find("FlexResponseSaveState", d => Store.Eq(d, "policyProspectGuid", r.Text))?.DeepClone() is not JsonObject copy) return null;
            var frg = Guid.NewGuid().ToString();
            copy["flexResponseGuid"] = frg;
            foreach (var a in Walk(copy["answers"]?["flexAnswers"] as JsonArray)) a["flexResponseGuid"] = frg;
            return store.Upsert("FlexResponseSaveState", copy, "flexResponseGuid");
        },
        ["FlexResponse/GetByLinkingGuid"] = r => store.Find("FlexResponseLink", d => Store.Eq(d, "pathRecordingGuid", r.Q("linkingGuid"))) is { } link
            ? store.Find("FlexResponse", d => Store.Eq(d, "flexResponseGuid", Str(link, "flexResponseGuid"))) : null,

        // Documents: named from the request, small bytes, no PDF engine
        ["Doc/DownloadFile"] = r =>
        {
            var path = r.Q("path") ?? "";
            var doc = store.All("DocModel").Concat(store.All("DocInfo")).FirstOrDefault(d => path != "" && d.Any(p => p.Value is JsonValue && Store.Text(p.Value).Equals(path, IC)));
            return O(("fileName", Path.GetFileName(path)), ("path", path), ("fileBytes", C(doc, "fileBytes") ?? C(doc, "streamData") ?? Bytes($"Stand-in file {path}")));
        },
        ["Doc/GenerateFederatedQuoteDoc"] = r => store.Upsert("DocModel", O(("docGuid", ""), ("sourceGuid", G(r.Q("invoiceGuid"))),
            ("fileName", $"FederatedQuote-{r.Q("invoiceGuid")}.pdf"), ("fileBytes", Bytes($"Federated quote for invoice {r.Q("invoiceGuid")}")), ("createdZoned", Now())), "docGuid"),
        ["Doc/GetFullFilePathBySourceAndName"] = r => O(("sourceGuid", G(r.Q("sourceGuid"))), ("fileName", r.Q("fileName")), ("filePath", $"{r.Q("sourceGuid")}/{r.Q("fileName")}")),
        ["DocInfo/CreatePdfFromHtml"] = r => O(("docName", r.Q("fileName")), ("streamData", Bytes(r.Text ?? ""))),
        ["DocInfo/CreatePdfFromHtmlAndSave"] = r =>
        {
            var doc = r.Obj;
            if (Str(doc, "streamData") == "") doc["streamData"] = Bytes(First(doc, "bodyHtml", "html", "docName"));
            return store.Upsert("DocInfo", doc);
        },
        ["DocInfo/GenerateBidSummary"] = r => O(("docName", $"BidSummary-{r.Q("insuredName")}.pdf"), ("sourceGuid", G(r.Q("flexResponseGuid"))), ("agentGuid", G(r.Q("agentGuid"))),
            ("streamData", Bytes($"Bid summary for {r.Q("insuredName")}: {r.Q("lowestPrice")} to {r.Q("highestPrice")}"))),
        ["DirectSend/SendEmail"] = r =>
        {
            var log = Scalars(r.Obj);
            (log["directSendLogGuid"], log["sentDateTimeZoned"], log["success"], log["message"]) = ("", Now(), true, "Stand-in: recorded, no mail sent.");
            return store.Upsert("DirectSendLog", log, "directSendLogGuid");
        },
        ["ErrorLog/AddErrorLogAsync"] = r => store.Upsert("ErrorLog", r.Obj, "errorLogId")["errorLogId"]?.DeepClone(),

        // Scans and heavy logic: what is stored, else an answer echoing the request
        ["Acord/ScanAcordDocFromBytes"] = r =>
        {
            var echo = Scalars(r.Obj);
            echo.Remove("fileData");
            return store.Find("Acord", d => Store.Eq(d, "fileData", Str(r.Obj, "fileData"))) ?? echo;
        },
        ["EvaluateCvDocs/RunDocEvaluations"] = r => store.Match("EvaluateCvDocsResult", Pairs(r.Obj)).FirstOrDefault(),
        ["ProcessInstanceForm/BulkAddScores"] = r => !Store.IsEmpty(r.Body),
        ["ReportCard/BuildReportCard"] = r => Match(r).FirstOrDefault()
            ?? O(("processInstanceGuid", G(r.Q("processInstanceGuid"))), ("reportCards", new JsonArray())),
        ["ReportCard/BuildReportCardDetails"] = r => Match(r).FirstOrDefault()
            ?? O(("processInstanceGuid", G(r.Q("processInstanceGuid"))), ("profileId", Val(r.Q("profiledId") ?? "0")), ("passed", Val(r.Q("passed") ?? "false"))),
        ["ProcessInstanceForm/AddFormsToProcessInstance"] = r =>
        {
            var pig = Str(r.Obj, "processInstanceGuid");
            foreach (var form in (r.Obj["formsFound"] as JsonArray ?? []).OfType<JsonObject>())
                store.Upsert("ProcessInstanceForm", O(("processInstanceFormGuid", ""), ("processInstanceGuid", pig), ("formGuid", C(form, "formGuid")), ("form", form.DeepClone())), "processInstanceFormGuid");
            return !Store.IsEmpty(pig);
        },
        ["VettingProcess/VettingProcessQuickCreate"] = r => store.Upsert("VettingProcess", r.Obj, "processId") is var vp
            ? O(("processId", C(vp, "processId")), ("vettingProcessGuid", C(vp, "vettingProcessGuid"))) : null,

        // Kato selections: recorded on KatoSelectedContent from the query
        ["Kato/SaveSelection"] = KatoSave,
        ["Kato/SaveQuoteSelections"] = KatoSave,
        ["Kato/SaveBindCoverageSelection"] = KatoSave,
        ["Kato/UpdateSelectedOptions"] = r => KatoSave(r) is not null,

        // Others
        ["Company/GetNextAgencyNewtonCodeSuffix"] = r => 1 + store.All("Company").Count(d =>
            d.Any(p => p.Key.Contains("code", IC) && Store.Text(p.Value).StartsWith(r.Q("prefix") ?? "", IC))),
        ["Employee/GetCobExperts"] = r =>
        {
            var g = r.Q("cobGuid");
            bool Of(JsonObject d) => Store.Eq(d, "cobGuid", g) || Store.Eq(d, "classOfBusinessGuid", g);
            return store.Find("CobExperts", Of) ?? O(("cobGuid", G(g)), ("cobName", First(store.Find("ClassOfBusiness", Of), "cobName", "classOfBusinessName", "name")),
                ("experts", Arr(store.All("Employee").Where(Of))));
        },
        ["ePayPolicy/GetPaymentUrl"] = r => O(("invoiceGuid", G(r.Q("invoiceGuid"))),
            ("totalDue", decimal.TryParse(r.Q("totalDue"), NumberStyles.Number, CultureInfo.InvariantCulture, out var due) ? due : 0m),
            ("paymentUrl", $"{r.BaseUrl}/standin-pay?invoiceGuid={r.Q("invoiceGuid")}&amount={r.Q("totalDue")}")),
        ["ePayPolicy/GetTestPaymentUrl"] = r => O(("paymentUrl", $"{r.BaseUrl}/standin-pay?test=true")),
        ["Game/GetHomePageModel"] = r => store.Match("BingoHomePageModel", r.Query, strict: true).FirstOrDefault()
            ?? O(("inviteLinkGuid", r.Q("inviteLinkGuid")),
                ("games", Arr(store.All("Game").Where(d => r.Q("inviteLinkGuid") is not { } g || Store.Eq(d, "inviteLinkGuid", g))))),
        ["OnlineArticle/GetUnreadOnlineNewsArticles"] = r => Arr(store.All("OnlineArticle").Where(a =>
            Store.Eq(a, "publishLocation", r.Q("publishLocation")) && !Viewed(r.Q("accountGuid"), Str(a, "onlineArticleGuid")))),
        ["OnlineArticleViewed/ClearUnReadNotificationsByPublishLocation"] = r =>
        {
            foreach (var a in store.All("OnlineArticle").Where(a => Store.Eq(a, "publishLocation", r.Q("publishLocation"))).ToList())
                View(r.Q("accountGuid"), Str(a, "onlineArticleGuid"));
            return true;
        },
        ["OnlineArticleViewed/CreateOnlineArticleViewEntry"] = r => View(r.Q("accountGuid"), r.Q("onlineArticleGuid")),
        ["WordPuzzle/GetWordPuzzleAsync"] = r =>
        {
            var all = store.All("WordPuzzle");
            var day = DateTime.TryParse(r.Q("today"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var t) ? t : DateTime.UtcNow;
            return all.FirstOrDefault(d => d.Any(p => p.Value is JsonValue && Store.Text(p.Value).StartsWith(day.ToString("yyyy-MM-dd"))))
                ?? (all.Count > 0 ? all[day.DayOfYear % all.Count] : null);
        },
    };

    // ---- sign-in ----
    JsonObject? Account(string prop, string? value) => value is null or "" ? null : store.Find("SignInAccount", d => Store.Eq(d, prop, value) && Active(d));
    static bool Active(JsonObject d) => Str(d, "isActive") != "false";
    static bool Expired(JsonObject d) => DateTimeOffset.TryParse(Str(d, "inviteExpiredZoned"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) && t < DateTimeOffset.UtcNow;

    /// <summary>An ApplicationUser with a fresh token for an account (or invite link); no token when there is none.</summary>
    JsonObject User(JsonObject? who)
    {
        if (who is null) return O(("claims", new JsonArray()));
        var token = "standin." + Guid.NewGuid().ToString("N");
        store.Upsert("SignInToken", O(("jwtToken", token), ("accountGuid", C(who, "accountGuid")), ("issuedZoned", Now())), "jwtToken");
        return O(("accountGuid", G(Str(who, "accountGuid"))), ("email", C(who, "email")), ("jwtToken", token),
            ("jwtTokenExpiration", DateTime.UtcNow.AddHours(8).ToString("o")), ("accountTypeId", C(who, "accountTypeId") ?? 0), ("claims", new JsonArray()));
    }

    /// <summary>Stores a new invite link (token, 30-day expiry, /tokenlogin URL unless given) with the given fields.</summary>
    JsonObject Link(Req r, JsonObject fields)
    {
        (fields["inviteLinkGuid"], fields["tokenGuid"]) = ("", Guid.NewGuid().ToString());
        fields["inviteExpiredZoned"] ??= Now(30);
        var link = store.Upsert("InviteLink", fields, "inviteLinkGuid");
        link["inviteUrl"] ??= $"{r.BaseUrl}/tokenlogin?tokenGuid={Str(link, "tokenGuid")}&inviteLinkGuid={Str(link, "inviteLinkGuid")}";
        return link;
    }

    // ---- flex answers ----
    JsonObject? SaveState(string frg) => store.Find("FlexResponseSaveState", d => Store.Eq(d, "flexResponseGuid", frg));

    JsonArray? Answers(string frg, bool create)
    {
        var state = SaveState(frg);
        if (state is null && (!create || !Guid.TryParse(frg, out var g) || g == Guid.Empty)) return null;
        state ??= store.Upsert("FlexResponseSaveState", O(("flexResponseGuid", frg)), "flexResponseGuid");
        var set = state["answers"] as JsonObject ?? (JsonObject)(state["answers"] = O(("isCleared", false)))!;
        return set["flexAnswers"] as JsonArray ?? (JsonArray)(set["flexAnswers"] = new JsonArray())!;
    }

    static bool Same(JsonObject a, JsonObject b) => Str(a, "questionDataName").Equals(Str(b, "questionDataName"), IC)
        && (Str(a, "rowNumber") is "" ? "0" : Str(a, "rowNumber")) == (Str(b, "rowNumber") is "" ? "0" : Str(b, "rowNumber"));

    /// <summary>Adds or updates each answer (same question and row), merging child answers the same way.</summary>
    static void Merge(JsonArray list, IEnumerable<JsonObject> incoming)
    {
        foreach (var a in incoming)
        {
            if (list.OfType<JsonObject>().FirstOrDefault(x => Same(x, a)) is not { } old) { list.Add(a.DeepClone()); continue; }
            foreach (var p in a.Where(p => p.Key != "childAnswers")) old[p.Key] = p.Value?.DeepClone();
            if (a["childAnswers"] is JsonArray children)
                Merge(old["childAnswers"] as JsonArray ?? (JsonArray)(old["childAnswers"] = new JsonArray())!, children.OfType<JsonObject>().ToList());
        }
    }

    /// <summary>Removes an answer: a wrapped one through its stored parents, a bare one (and its children) where it is first found.</summary>
    static bool Remove(JsonArray list, JsonObject a)
    {
        if (a["childAnswers"] is JsonArray { Count: > 0 } children && list.OfType<JsonObject>().FirstOrDefault(x => Same(x, a))?["childAnswers"] is JsonArray stored)
            return children.OfType<JsonObject>().Aggregate(false, (done, c) => Remove(stored, c) | done);
        if (a["childAnswers"] is not JsonArray { Count: > 0 })
        {
            var hits = list.OfType<JsonObject>().Where(x => Same(x, a)).ToList();
            hits.ForEach(h => list.Remove(h));
            if (hits.Count > 0) return true;
        }
        var lists = list.OfType<JsonObject>().Select(x => x["childAnswers"]).OfType<JsonArray>().ToList();
        // a bare answer names no parent: prefer the parent holding its value, then the row with the fewest answers left (a tank partly deleted)
        if (a["childAnswers"] is not JsonArray { Count: > 0 })
            lists = lists.OrderBy(l => Walk(l).Any(x => Same(x, a) && Str(x, "answer") == Str(a, "answer")) ? 0 : 1).ThenBy(l => Left(l, a)).ToList();
        return lists.Any(l => Remove(l, a));
    }

    static int Left(JsonArray l, JsonObject a) => Walk(l).Select(x => x["childAnswers"]).OfType<JsonArray>().Prepend(l)
        .Where(c => c.OfType<JsonObject>().Any(x => Same(x, a))).Select(c => c.OfType<JsonObject>().Count(x => Str(x, "rowNumber") == Str(a, "rowNumber"))).DefaultIfEmpty(int.MaxValue).Min();

    static IEnumerable<JsonObject> Walk(JsonArray? list) =>
        list?.OfType<JsonObject>().SelectMany(a => Walk(a["childAnswers"] as JsonArray).Prepend(a)) ?? [];

    // ---- others ----
    JsonObject Rating(string? frg) => store.Find("FlexRating", d => Store.Eq(d, "flexResponseGuid", frg))
        ?? O(("flexResponseGuid", G(frg)), ("options", new JsonArray()));

    JsonObject KatoSave(Req r)
    {
        var g = r.Q("katoSelectedContentGuid") ?? r.Text;
        var doc = store.Find("KatoSelectedContent", d => Store.Eq(d, "katoSelectedContentGuid", g))
            ?? store.Upsert("KatoSelectedContent", O(("katoSelectedContentGuid", G(g))), "katoSelectedContentGuid");
        foreach (var (k, v) in r.Query.Where(q => !q.Key.Equals("katoSelectedContentGuid", IC)))
            doc[JsonNamingPolicy.CamelCase.ConvertName(k)] = v.Count > 1 || k.EndsWith("Guids", IC) ? new JsonArray(v.Select(x => (JsonNode?)x).ToArray()) : Val(v.ToString());
        doc["updatedZoned"] = Now();
        return doc;
    }

    bool Viewed(string? account, string article) => store.All("OnlineArticleViewed").Any(v => Store.Eq(v, "accountGuid", account) && Store.Eq(v, "onlineArticleGuid", article));

    bool View(string? account, string? article)
    {
        if (Store.IsEmpty(article) || Viewed(account, article!)) return !Store.IsEmpty(article);
        store.Upsert("OnlineArticleViewed", O(("onlineArticleViewedGuid", ""), ("accountGuid", G(account)), ("onlineArticleGuid", article), ("viewedZoned", Now())), "onlineArticleViewedGuid");
        return true;
    }

    // ---- small helpers ----
    /// <summary>A new object of the given properties; null values are left out so the client keeps its defaults.</summary>
    static JsonObject O(params (string Key, JsonNode? Value)[] props)
    {
        var o = new JsonObject(Store.Opts);
        foreach (var (k, v) in props) if (v is not null) o[k] = v;
        return o;
    }

    static string Str(JsonObject? d, string prop) => Store.Text(d?[prop]);
    static string First(JsonObject? d, params string[] props) => props.Select(p => Str(d, p)).FirstOrDefault(s => s != "") ?? "";
    static JsonNode? C(JsonObject? d, string prop) => d?[prop]?.DeepClone();
    static string G(string? s) => Guid.TryParse(s, out var g) ? g.ToString() : Guid.Empty.ToString();
    static string Now(double days = 0) => DateTimeOffset.UtcNow.AddDays(days).ToString("o");
    static string Bytes(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    static JsonNode Val(string v) => bool.TryParse(v, out var b) ? b : long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : v;
    static JsonObject Scalars(JsonObject d) => O(d.Where(p => p.Value is JsonValue).Select(p => (p.Key, p.Value?.DeepClone())).ToArray());
    static IEnumerable<KeyValuePair<string, StringValues>> Pairs(JsonObject d) =>
        d.Where(p => p.Value is JsonValue).Select(p => KeyValuePair.Create(p.Key, new StringValues(Store.Text(p.Value))));
}
