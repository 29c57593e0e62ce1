/*
 * Loads learn-more data for a policy prospect. It keeps the nav model and the three most recently
 * published articles, then points each article's URL at RozUrl.
 */
using TorbeLia.Managers;
using TorbeLia.Shared;
using ZenvotraApi.Shared.Kato;
using ZenvotraApi.Shared.News;
using Microsoft.AspNetCore.Components;

namespace TorbeLia.Components
{
    public partial class KatoLearnMoreComponentBase : ZenvotraComponentBase
    {
        private const int articlesToDisplayCount = 3;

        [Parameter] public Guid PolicyProspectGuid { get; set; }
        [Parameter] public string RozUrl { get; set; } = null!;
        public List<OnlineArticle> OnlineArticles = new();

        [Inject] private KatoManager KatoManager { get; set; } = null!;

        public KatoNavBarModel NavModel { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            var model = await KatoManager.LearnMore(PolicyProspectGuid);

            NavModel = model.NavBarModel;
            // Sorts newest first by PublishedDateZoned and keeps at most three articles. If there
            // are fewer, all of them are kept.
            OnlineArticles = model.OnlineArticles.OrderByDescending(x => x.PublishedDateZoned).Take(articlesToDisplayCount).ToList();
            // No separator is inserted, so RozUrl must end in "/". For example, RozUrl "base/"
            // gives "base/article/{guid}".
            OnlineArticles?.ForEach(x => x.ArticleUrl = $"{RozUrl}article/{x.OnlineArticleGuid}");
            await base.OnInitializedAsync();
        }
    }
}
