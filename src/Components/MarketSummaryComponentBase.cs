using FlexLibrary;
using Microsoft.AspNetCore.Components;
using ZenvotraApi.Shared;
using ZenvotraApi.Shared.Flex;
using TorbeLia.Managers;
using TorbeLia.Shared;

namespace TorbeLia.Components;

/// <summary>
/// Builds the market summary for one flex response: links an insured, loads pricing, lets the user
/// pick limits and deductibles per carrier, and saves the chosen options.
/// </summary>
public class MarketSummaryComponentBase:ZenvotraComponentBase
{
    public bool ShowPricingOptions { get; set; } = true;
    public FlexRating RatingResults { get; set; } = new FlexRating();
    public List<FlexOption> ShoppingCart = new List<FlexOption>();
    public List<Insured> MatchingInsureds { get; set; } = new List<Insured>();
    public Dictionary<string, string> SelectedLimit { get; set; } = new Dictionary<string, string>();
    public Dictionary<string, string> SelectedDeductible { get; set; } = new Dictionary<string, string>();
    public FlexResponseSaveState LatestSaveState { get; set; } = new FlexResponseSaveState();
    public List<IGrouping<string, FlexOption>> ByCarrier { get; set; } = new List<IGrouping<string, FlexOption>>();
    [Inject] public FlexRatingManager FlexRatingManager { get; set; }
    [Inject] public FlexResponseSaveStateManager FlexResponseSaveStateManager { get; set; }
    [Inject] public FlexDefinitionManager FlexDefinitionManager { get; set; }
    [Inject] public InsuredManager InsuredManager { get; set; }
    public bool IsLoading { get; set; }
    public bool ShowKatoLink { get; set; }
    public Guid LinkedInsuredGuid { get; set; }
    [Parameter] public Guid FlexResponseGuid { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await GetPricing();
        await base.OnInitializedAsync();
    }
    
    /// <summary>
    /// Has two paths: if the answers are already cleared, pricing is shown directly; otherwise an
    /// insured is matched first.
    /// </summary>
    private async Task GetPricing()
    {
        //We don't want to show this page until Rating data has been generated.
        //This may take a while and we don't want anything populating.
        IsLoading = true;
        
        LatestSaveState = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
        //If Answers has been cleared than rating has been generated and should we allow the user to view the Market Summary
        if (LatestSaveState.Answers.IsCleared)
        {
            //Get Pricing Details
            RatingResults = await FlexRatingManager.GetPricing(FlexResponseGuid);
            
            //If we're in the CIB we don't need to pick pricing options we just want to return the pricing details
            if (UserAuth.CurrentUser.AccountTypeId == 2 && RatingResults.PolicyProspectGuid != Guid.Empty)
            {
                NavManager.NavigateTo($"/kato/{RatingResults.PolicyProspectGuid}", false);
            }
            
            ShowPricingOptions = true;
            //Choose default limits and deductibles
            if(RatingResults.Options.Any())
            {
                // Carrier names become the keys of SelectedLimit and SelectedDeductible, which
                // AddToCart and the Update methods index by.
                ByCarrier = RatingResults.Options.GroupBy(o => o.CarrierName).ToList();
                foreach (var carrier in ByCarrier)
                {
                    // Dictionary.Add throws if the carrier already has an entry, so these defaults
                    // must be seeded only once per component instance.
                    SelectedLimit.Add(carrier.Key, "$1M/$1M");
                    SelectedDeductible.Add(carrier.Key, "$10K");
                }
            }
        }
        //If the rating has not yet been generated, we need to do some pre-processing to find the correct insured
        else
        {
            //Get Name, Address, Zip to find matching insureds
            var name = LatestSaveState.Answers.FlexAnswers.Single(c =>
                c.QuestionDataName == "InsuredName" || c.QuestionDataName == "CompanyName" || c.QuestionDataName == "NamedInsured").Answer;
            // Single throws when none or more than one of the alias questions is answered, so each
            // save state needs exactly one name, one address and one zip answer.
            var address = LatestSaveState.Answers.FlexAnswers.Single(c =>
                c.QuestionDataName == "InsuredAddress1" || c.QuestionDataName == "Address1" || c.QuestionDataName == "InsuredAddress").Answer;
            var zip = LatestSaveState.Answers.FlexAnswers.Single(c =>
                c.QuestionDataName == "InsuredZip" || c.QuestionDataName == "Zip").Answer;
            
            var matchingInsureds = await InsuredManager.GetMatchingInsureds(name, address, zip);
            MatchingInsureds = matchingInsureds.ToList();

            //If there is exactly one matching insured, use that insureds guid as the chosen insured and set the flex response summary answer record for this app to that insured
            bool wait = true;
            // With two or more matches, wait stays true, nothing is linked and RatingResults stays
            // empty until the user chooses through LinkedInsuredHandler.
            if (MatchingInsureds.Count() == 1)
            {
                wait = false;
                await LinkedInsuredHandler(matchingInsureds.First().InsuredGuid);
            }
            //If there are no matching insureds, we want to create a record of an insured that does not already exist, allow for user to input through profile later
            else if (MatchingInsureds.Count()==0)
            {
                wait = false;
                // Guid.Empty links the response to no existing insured.
                await LinkedInsuredHandler(Guid.Empty);
            }

            //If there was one matching insured or none at all, we have answered our insured question and can proceed to market summary
            if (!wait)
            {
                // Reloaded after linking so LatestSaveState reflects the state after
                // UpdateInsured; SaveShowCERCAnswer later reads its FlexResponseGuid.
                LatestSaveState = await FlexResponseSaveStateManager.GetFlexResponseSaveState(FlexResponseGuid);
                //Get Pricing Details
                RatingResults = await FlexRatingManager.GetPricing(FlexResponseGuid);
            
                //If we're in the CIB we don't need to pick pricing options we just want to return the pricing details
                if (UserAuth.CurrentUser.AccountTypeId == 2 && RatingResults.PolicyProspectGuid != Guid.Empty)
                {
                    NavManager.NavigateTo($"/kato/{RatingResults.PolicyProspectGuid}", false);
                }
            }
        }
        IsLoading = false;
        // The flag change above needs an explicit render because this runs inside initialization.
        StateHasChanged();
    }

    /// <summary>
    /// Links the response to an insured, reprices, seeds default limits and deductibles per
    /// carrier, and empties the match list.
    /// </summary>
    public async Task LinkedInsuredHandler(Guid newValue)
    {
        LinkedInsuredGuid = newValue;
        FlexUpdateInsured updateInsured = new FlexUpdateInsured
        {
            FlexResponseGuid = FlexResponseGuid,
            InsuredGuid = newValue,
            SecurityAccountGuid = UserAuth?.CurrentUser.AccountGuid ?? Guid.Empty,
        };

        //Create the flexresponsesummary link so that if we get a pricing result, we can update the link to reflect a price on a policy
        await FlexResponseSaveStateManager.UpdateInsured(updateInsured);
        
        //Get the new pricing details
        RatingResults = await FlexRatingManager.GetPricing(FlexResponseGuid);
        ShowPricingOptions = true;
        //Choose default limits and deductibles
        ByCarrier = RatingResults.Options.GroupBy(o => o.CarrierName).ToList();
        MatchingInsureds = new List<Insured>();
        foreach (var carrier in ByCarrier)
        {
            SelectedLimit.Add(carrier.Key, "$1M/$1M");
            SelectedDeductible.Add(carrier.Key, "$10K");
        }

        //If we're in the CIB we don't need to pick pricing options we just want to return the pricing details
        if (UserAuth.CurrentUser.AccountTypeId == 2 && RatingResults.PolicyProspectGuid != Guid.Empty)
        {
            NavManager.NavigateTo($"/kato/{RatingResults.PolicyProspectGuid}", false);
        }
    }
    
    protected override async Task  OnAfterRenderAsync(bool firstRender)
    {
    }

    public void UpdateSelectedLimit(string newLimit, string carrier)
    {
        // The indexer adds or replaces, so unlike the seeding this never throws on an existing
        // carrier.
        SelectedLimit[carrier] = newLimit;
    }
    public void UpdateSelectedDeductible(string newDeductible, string carrier)
    {
        SelectedDeductible[carrier] = newDeductible;
    }

    public void AddToCart(string carrier)
    {
        // A deductible of "All" matches every deductible for the carrier and selected limit;
        // options already in the cart are skipped, so adding twice gives no duplicates. A carrier
        // with no seeded limit throws KeyNotFoundException.
        var matches = RatingResults.Options.Where(r=>r.CarrierName == carrier && r.LimitLabel == SelectedLimit[carrier] && (SelectedDeductible[carrier] == "All" || r.DeductibleLabel == SelectedDeductible[carrier])).Where(o=>!ShoppingCart.Contains(o));
        ShoppingCart.AddRange(matches);
        // Every option is deselected after each add, whether or not it went into the cart.
        foreach (var item in RatingResults.Options)
        {
            item.IsSelected = false;
        }
    }

    public void RemoveOption(FlexOption option)
    {
        ShoppingCart.Remove(option);
    }

    /// <summary>
    /// Saves the cart as the selected options, records whether CERC is shown, then navigates away.
    /// </summary>
    public async Task ConfirmSelection()
    {
        IsLoading = true;
        FlexRating ratingDrilldown = new FlexRating
        {
            FlexResponseGuid = FlexResponseGuid,
            Options = ShoppingCart,
            OptionsToDelete = new List<FlexOption>(),
            BasePremiumBreakdown = RatingResults.BasePremiumBreakdown,
        };
        
        //Save the ratingdrilldown to flexratinglogresults, save memo in flexAnswers
        await FlexRatingManager.GenerateSelectedOptions(ratingDrilldown);

        //Choose whether or not to show CERC
        List<string> MaximumLimits = GetMaxLimits();
        bool showCERC = false;
        foreach (var limit in ShoppingCart)
        {
            // CERC is shown when any cart option's limit is one of the limits listed after
            // "$1M/$1M".
            showCERC = showCERC || MaximumLimits.Contains(limit.LimitLabel);
        }

        await SaveShowCERCAnswer(showCERC.ToString());
        
        ShowPricingOptions = false;
        IsLoading = false;
        ShowKatoLink = true;
        // Navigation happens one second after the flags are set.
        await Task.Delay(1000);
        if (UserAuth.CurrentUser.AccountTypeId == 2 && RatingResults.PolicyProspectGuid != Guid.Empty)
        {
                NavManager.NavigateTo($"/kato/{RatingResults.PolicyProspectGuid}", false);
        }
        else
        {        
            NavManager.NavigateTo($"/pulse", false);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Returns the limit labels that come after "$1M/$1M", in the order they first appear in
    /// Options. For example, "$500K/$500K", "$1M/$1M", "$2M/$2M", "$3M/$3M" gives index 1 and
    /// GetRange(2, 2), which is "$2M/$2M" and "$3M/$3M". If "$1M/$1M" is missing or comes last, the
    /// list is empty.
    /// </summary>
    private List<string> GetMaxLimits()
    {
        var maxLimits = new List<string>();
        var occLimits = RatingResults.Options.Select(o=>o.LimitLabel).Distinct().ToList();
        if (occLimits != null && occLimits.Count > 0)
        {
            var targetIndex = occLimits.IndexOf("$1M/$1M");
            if(targetIndex >= 0)
                maxLimits = occLimits.GetRange(targetIndex+1, occLimits.Count - (targetIndex+1));
        }

        return maxLimits;
    }

    private async Task<bool> SaveShowCERCAnswer(string answer)
    {
        //Create a FlexAnswer for "ShowCERC"
        var importantQuestions = new List<FlexAnswer>(1)
        {
            new FlexAnswer
            {
                // The answer is bool.ToString(), so "True" or "False".
                QuestionDataName = "ShowCERC",
                Answer = answer,
                FlexResponseGuid = LatestSaveState.FlexResponseGuid,
                SavedBySecurityAccountGuid = UserAuth.CurrentUser.AccountGuid,
            },
        };

        return await FlexDefinitionManager.AddAnswer(importantQuestions);
    }
}
