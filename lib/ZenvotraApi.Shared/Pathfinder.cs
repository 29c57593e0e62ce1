/*
 * Describes Pathfinder content as groups of modules. A group carries a module type id and its
 * modules, and each module holds HTML, a FlexLibrary tree layout, page and Flex definition
 * numbers, and its videos.
 */
using FlexLibrary;

namespace ZenvotraApi.Shared.Pathfinder;

public class PathfinderModuleGroup
{
    public int PathfinderModuleTypeId { get; set; }
    public List<PathfinderModule> Modules { get; set; } = new();
}

public class PathfinderModule
{
    public TreeLayoutEnum TreeLayout { get; set; }
    public string? ModuleHtml { get; set; }
    public int PageToShow { get; set; }
    public int FlexDefinitionId { get; set; }
    public List<PathfinderModuleVideo> Videos { get; set; } = new();
}

public class PathfinderModuleVideo
{
    /// <summary>
    /// Nothing here sorts Videos, so consumers must order the list by this value themselves.
    /// </summary>
    public int SortOrder { get; set; }
    public string? VideoUrl { get; set; }
    public string? VideoTitle { get; set; }
}
