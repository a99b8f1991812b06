/*
 * Covers the camera with a quad built at runtime and animates its material's _Alpha for fades.
 * Start creates the quad as a child, assigns the fade material and runs FadeOut. Update keeps the
 * quad on the camera's pose every frame. FadeIn takes _Alpha from 0 to 1 and FadeOut from 1 to 0,
 * over 0.25 seconds or a given time. Each call stops any running fade first, so only one coroutine
 * writes the value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

public class VRScreenFade : MonoBehaviour
{
    [SerializeField] private Camera _camera;
    private float _fadeTime = 0.25f;
    private GameObject _fade;
    private MeshFilter _meshFilter;
    private MeshRenderer _meshRenderer;
    [SerializeField] private Material _fadeMaterial;
    private void Start()
    {
        _fade = new GameObject("Screen Fade");
        _fade.transform.parent = this.transform;
        _fade.layer = 8;

        _meshFilter = _fade.AddComponent<MeshFilter>();
        _meshRenderer = _fade.AddComponent<MeshRenderer>();

        _meshFilter.mesh = CreateMesh();
        _meshRenderer.material = _fadeMaterial;

        _meshRenderer.shadowCastingMode = ShadowCastingMode.Off;

        FadeOut();
    }

    private void Update()
    {
        _fade.transform.position = _camera.transform.position;
        _fade.transform.rotation = _camera.transform.rotation;
    }

    /// <summary>
    /// This function is used to create a mesh for the fade screen to use
    /// </summary>
    private Mesh CreateMesh()
    {
        // The quad sits one unit ahead along local z and spans 4 by 4 units.
        Vector3[] vertices = new Vector3[]
        {
            new Vector3(-2f, -2f, 1f), //Bottom Left (0)
            new Vector3(2f, -2f, 1f), //Bottom Right (1)
            new Vector3(-2f, 2f, 1f),  //Top Left (2)
            new Vector3(2f, 2f, 1f) //Top Right(3)
        };

        // Both triangles wind clockwise as seen from the camera, which Unity renders as front
        // faces.
        int[] triangles = new int[]
        {
            0, 2, 1, //Triangle 1
            2, 3, 1  //Triangle 2
        };

        //Assign The New Values
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;

        _meshFilter.mesh = mesh;

        //Return The New Mesh
        return mesh;
    }
    private void SetAlpha(float level)
    {
        _fadeMaterial.SetFloat("_Alpha", level);
    }

    //Coroutine Used To Blend Fade
    private IEnumerator Fade(float startAlpha, float endAlpha)
    {
        //Timer
        float elapsedTime = 0;
        float curAlpha = startAlpha;

        while (elapsedTime < _fadeTime)
        {
            elapsedTime += Time.deltaTime;
            // Clamp01 makes the last step land exactly on endAlpha. With 0.1 s frames over 0.25 s,
            // the ratio goes 0.4, 0.8, then 1.
            curAlpha = Mathf.Lerp(startAlpha, endAlpha, Mathf.Clamp01(elapsedTime / _fadeTime));
            SetAlpha(curAlpha);
            yield return new WaitForEndOfFrame();
        }
    }

    public void FadeIn()
    {
        // A new fade replaces one still running.
        StopAllCoroutines();
        // The new fade starts from its fixed start value, not the current alpha, so interrupting a
        // fade can make the level jump.
        StartCoroutine(Fade(0, 1));
    }

    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(1, 0));
    }

    //Coroutine Used To Blend Fade
    private IEnumerator Fade(float startAlpha, float endAlpha, float fadeTime)
    {
        //Timer
        float elapsedTime = 0;
        float curAlpha = startAlpha;

        // With a time of zero or less, the loop never runs and the alpha is left unchanged.
        while (elapsedTime < fadeTime)
        {
            elapsedTime += Time.deltaTime;
            curAlpha = Mathf.Lerp(startAlpha, endAlpha, Mathf.Clamp01(elapsedTime / fadeTime));
            SetAlpha(curAlpha);
            yield return new WaitForEndOfFrame();
        }
    }

    public void FadeIn(float time)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0, 1, time));
    }

    public void FadeOut(float time)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(1, 0, time));
    }
}
