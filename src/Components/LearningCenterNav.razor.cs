/*
 * Renders a fixed navigation row of icon links to the Learning Center sections. It takes no
 * parameters and holds no state, so every render produces the same output.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace TorbeLia.Components;

public class LearningCenterNav : ComponentBase
{
    /// <summary>
    /// Builds the render tree directly, writing the entire bar as a single markup frame instead of
    /// composing child components.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Blazor treats a markup frame under one sequence number as static and never diffs inside
        // it, so any change to a link or label means editing this string. Four columns are
        // visible. The last two links sit inside a wrapper with the Bootstrap d-none class, so
        // they stay in the markup but are not displayed.
        __builder.AddMarkupContent(0, "<div class=\"row bottom-border-gray\" id=\"lcNavId\"><div class=\"col learning-button-nav\"><a class href=\"/LearningCenter\" id=\"index\"><img src=\"https://assets.example/public/Production/c7/86/d785/75674889beff5c55d546a5cd/LearningCenterIcon.png\" alt=\"learning-center-icon\">\r\n            <p>\r\n                Learning Center\r\n            </p></a></div>\r\n    <div class=\"col learning-button-nav\"><a class href=\"/LearningCenter/ProductExpertise\" id=\"proex\"><img src=\"https://assets.example/public/Production/c7/86/d785/75674889beff5c55d546a5cd/ProdExpertiseIcon.png\" alt=\"product-exp-icon\">\r\n            <p>Product Expertise</p></a></div>\r\n    <div class=\"col learning-button-nav\"><a class href=\"/LearningCenter/BusinessOfEnvironmental\" id=\"boe\"><img src=\"https://assets.example/public/Production/c7/86/d785/75674889beff5c55d546a5cd/BusOfEnvIcon.png\" alt=\"business-env-icon\">\r\n            <p>Business of Environmental</p></a></div>\r\n    <div class=\"col learning-button-nav\"><a href=\"/LearningCenter/TakeABreak\"><img src=\"https://assets.example/public/Production/c7/86/d785/75674889beff5c55d546a5cd/TakeABreakIcon.png\" alt=\"coffee-icon\">\r\n            <p>Take a Break</p></a></div>\r\n\r\n    <div class=\"d-none\"><div class=\"col learning-button-nav d-none\"><a class href=\"/LearningCenter/RiskProfiles\" id=\"risk\"><img src=\"https://assets.example/public/Production/c7/86/d785/75674889beff5c55d546a5cd/RiskProfilesIcon.png\" alt=\"risk-prof-icon\">\r\n                <p>Risk Profiles</p></a></div>\r\n        <div class=\"col learning-button-nav d-none\"><a class href=\"/LearningCenter/EnvironmentalCoverageExpert\" id=\"envcovex\"><img src=\"https://assets.example/public/Production/c7/86/d785/75674889beff5c55d546a5cd/EnvCoverageIcon.png\" alt=\"env-cov-icon\">\r\n                <p>Environmental Coverage Expert</p></a></div></div></div>");
    }
}
