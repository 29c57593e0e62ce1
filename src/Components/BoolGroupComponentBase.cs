/*
 * Adds a video modal to the single-bool component; IsTooltipVideo is false whenever Question is
 * null.
 */
namespace TorbeLia.Components;

public class BoolGroupComponentBase : SingleBoolComponentBase
{
    public VideoModal VideoModal;

    public bool IsTooltipVideo => Question?.IsTooltipVideo ?? false;

    public async Task ShowVideoModal()
    {
        await VideoModal.ShowModal();
    }
}
