/*
 * Supplies the Kato header with its prospect guid and nav model, and chooses a CSS class for each
 * nav icon by checking whether the current address contains that icon's page name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Enums;
using ZenvotraApi.Shared.Kato;
using TorbeLia.Shared;
using Microsoft.AspNetCore.Components.Web;
using TorbeLia.Managers;
using Blazored.Modal.Services;
using Blazored.Modal;

namespace TorbeLia.Components.Kato
{
	public class KatoHeaderBase : ZenvotraComponentBase
	{
		[Parameter]
		public Guid PolicyProspectGuid { get; set; }

        [Parameter]
        public KatoNavBarModel NavModel { get; set; }


		public string GetActiveClass(string pageName)
		{
			// The match ignores case and works on substrings, so an empty pageName marks every
			// icon as active.
			if (NavManager.Uri.ToLower().Contains(pageName.ToLower()))
			{
				return "kato-nav-icon active";
			}

			return "kato-nav-icon";
		}
    }
}
