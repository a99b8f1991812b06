/*
 * Places the speech canvas each frame. In VR it follows a point 1.25 units above the target head
 * bone and turns with the camera view, with the subtitle panel and icon hidden. In flat mode it is
 * a screen overlay with both shown. It hides itself once the end menu is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeechUI : MonoBehaviour
{
    private Canvas _canvas;
    [SerializeField] private Image _subtitlePanel, _speechIcon;

    [Header("Head-bone of the rig")]
    [SerializeField] private Transform target;
    private EndMenu _endMenu;
    [SerializeField] private Outline _outline;
    [SerializeField] private RectTransform containerTransform;

    void Start()
    {
        _canvas = GetComponent<Canvas>();
        // Passing true finds an EndMenu even while it is inactive, which Update needs before that
        // menu is shown.
        _endMenu = FindObjectOfType<EndMenu>(true);
    }

    void Update()
	{
		if(_endMenu.gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
		}

        if (GameManager.Instance.IsInVR)
        {
            SetVRPosition();
            _outline.enabled = true;
		}
        else
        {
            SetFlatPosition();
            _outline.enabled = false;
        }
    }

	private void SetVRPosition()
	{
        if (target == null) { return; }

        _canvas.renderMode = RenderMode.WorldSpace;

        transform.localScale = Vector3.one * 0.002f;

        // If the container is more than 0.5 units from the point 0.25 above the head, the canvas
        // jumps straight to its target instead of easing there.
        if(Vector3.Distance(containerTransform.position, target.position + Vector3.up * 0.25f) > 0.5f)
		{
			_canvas.transform.position = target.position + Vector3.up * 1.25f;
        }

        // Moves a Time.deltaTime*10 share of the remaining gap each frame, for example about 0.17
        // at 60 fps.
        _canvas.transform.position = Vector3.Lerp(_canvas.transform.position, target.position + Vector3.up * 1.25f, Time.deltaTime * 10);

        Quaternion lookRotation = Quaternion.LookRotation(target.position - Camera.main.transform.position);
        lookRotation.x = lookRotation.z = 0;

		_canvas.transform.rotation = lookRotation;

		_subtitlePanel.enabled = false;
		_speechIcon.enabled = false;
    }

    private void SetFlatPosition()
	{
        _canvas.renderMode = RenderMode.ScreenSpaceOverlay;

        _canvas.transform.localScale = Vector3.one;
        _canvas.transform.localPosition = Vector3.zero;
        _canvas.transform.rotation = Quaternion.identity;

        _subtitlePanel.enabled = true;
		_speechIcon.enabled = true;
	}
}
