using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;

/// <summary>
/// Draws the screen fade and the UI after post-processing, so effects are not applied to them.
/// </summary>
public class UIPass : CustomPass
{
    // To make sure the UI pass is rendered on top of everything we create a custom pass that render in the after post process injection point and we render in a new render buffer. The fact that we render it after the post processes means that it won't be affected by any post process, and being in a separate
    // frame buffer means that UI pixels won't affect the post process effect.
    public LayerMask screenFadeLayer = 1 << 8;
    /// <summary>
    /// Layer 5 is Unity's built-in UI layer; the fade layer 8 is set by the project.
    /// </summary>
    public LayerMask uiLayer =  1 << 5;

    protected override void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd)
    {
        // Verify that the injection point is actually correct.
        if (injectionPoint != CustomPassInjectionPoint.AfterPostProcess)
            Debug.LogWarning("UI Custom pass isn't using the after post process injection point! Post process effects will be applied to the UI!");
    }

    protected override void Execute(CustomPassContext ctx)
    {
        // Render the UI on top
        CustomPassUtils.DrawRenderers(ctx, screenFadeLayer, CustomPass.RenderQueueType.AllTransparent);
        // The fade is drawn before the UI, so the UI remains visible over the fade.
        CustomPassUtils.DrawRenderers(ctx, uiLayer, CustomPass.RenderQueueType.AllTransparent);
    }
}
