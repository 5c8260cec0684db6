/*
 * A full-screen loading transition kept as a persistent singleton. Create builds it once, and
 * Initialise loads the LoadingCanvas prefab under it. Show scales the canvas from 26 times its
 * size down to normal and then turns on the white layer. Hide turns the white layer off and scales
 * back up to 26. ShowInstant and HideInstant change the white layer and the canvas group alpha at
 * once instead of scaling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : BehaviourSingleton<LoadingController>
{
    public GameObject prefab;
    private CanvasGroup loadingCanvasGroup;
    private GameObject whiteLayer;

    /// <summary>
    /// Returning early once an instance exists means Initialise and its prefab load run only once.
    /// </summary>
    public static void Create() {
        if(BehaviourSingleton<LoadingController>.Exists) {
            return;
        }
        Screen.fullScreen = true;
        BehaviourSingleton<LoadingController>.ExplicitlyInstantiate();
        BehaviourSingleton<LoadingController>.instance.Initialise();
    }

    public void Refresh() {
        // This skips when the canvas is fully transparent. Otherwise, turning the object off and
        // on again makes its components receive OnDisable and OnEnable.
        if(!BehaviourSingleton<LoadingController>.Exists || Mathf.Approximately(loadingCanvasGroup.alpha, 0)) {
            return;
        }

        BehaviourSingleton<LoadingController>.instance.gameObject.SetActive(false);
        BehaviourSingleton<LoadingController>.instance.gameObject.SetActive(true);
    }

    void Show() {
        this.Show(0.35f, null);
    }

    public void Hide(){
        StartCoroutine(FadeOut(0.5f));
    }

    public void Initialise () 
    {
        GameObject g = Object.Instantiate (Resources.Load ("Prefabs/LoadingCanvas", typeof(GameObject))) as GameObject;
        g.transform.parent = (BehaviourSingleton<LoadingController>.instance.transform);
        // Show, Hide and the instant variants rely on loadingCanvasGroup and whiteLayer, which are
        // set here, so Initialise must run first.
        this.loadingCanvasGroup = (GetComponentInChildren<CanvasGroup>());
        this.whiteLayer = this.loadingCanvasGroup.transform.Find("Set/White").gameObject;
    }

    public void ShowInstant() {
        this.whiteLayer.gameObject.SetActive(true);
        this.loadingCanvasGroup.alpha = 1;
    }

    public void HideInstant() {
        this.whiteLayer.gameObject.SetActive(false);
        this.loadingCanvasGroup.alpha = 0;
    }

    public void Show(float f, System.Action onComplete) {
        StartCoroutine (this.FadeIn (time:f, onComplete: onComplete));
    }

    IEnumerator FadeIn(float time, System.Action onComplete = null) {
        float polled = 0;

        while(polled < time) {
            // Each step advances at most 0.02 seconds, so a slow frame cannot skip ahead. With a
            // time of 0.35 the fade takes at least 18 frames.
            polled += Time.deltaTime > 0.02f ? 0.02f : Time.deltaTime;
            float value = iTween.linear(0, 1, polled / time);
            this.loadingCanvasGroup.transform.localScale = Vector3.Lerp(Vector3.one * 26, Vector3.one, value);
            yield return new WaitForEndOfFrame();
        }

        this.whiteLayer.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        if(onComplete != null) {
            onComplete();
        }
    }

    IEnumerator FadeOut(float time, System.Action onComplete = null) {
        float polled = 0;
        this.whiteLayer.gameObject.SetActive(false);
        while(polled < time) {
            polled += Time.deltaTime > 0.02f ? 0.02f : Time.deltaTime;
            float value = iTween.linear(0, 1, polled / time);
            this.loadingCanvasGroup.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 26, value);
            yield return new WaitForEndOfFrame();
        }    
        
        if(onComplete != null) {
            onComplete();
        }
    }
}
