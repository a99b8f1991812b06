/*
 * Sets the mask color and texture of a decal projector's material from timeline markers. It starts
 * with a fully transparent color, so nothing is highlighted until the first marker arrives.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.HighDefinition;

public class HighlightHoles : MonoBehaviour, INotificationReceiver
{
    private Material _material;
    private DecalProjector _projector;

    void Awake()
    {
        _projector = GetComponent<DecalProjector>();
        _material = _projector.material;
        ChangeMaskColor(new Color32(0, 0, 0, 0));
    }

    public void ChangeMaskColor(Color32 color)
    {
        _material.SetColor("_MaskColor", color);
    }

    public void OnNotify(Playable origin, INotification notification, object context)
    {
        HighlightHolesMarker marker = notification as HighlightHolesMarker;

        if(marker != null)
        {
            ChangeMaskColor(marker.color);
            // The mask texture is swapped only when the marker asks for it; otherwise the previous
            // texture stays in place.
            if (marker.SetNewMask)
            {
                _material.SetTexture("_HighlightMask", marker.newMask);
            }
            Obdeto.UISoundManager.instance.PlayObjectHighlightSound();
        }
    }
}
