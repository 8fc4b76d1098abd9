/*
 * Shows a logo sprite that fades in, holds, then fades out: first a publisher image read from
 * StreamingAssets/Logo, then a second image loaded from Resources/System. After the second
 * fade-out it resets the time scale to 1 and loads the "Movie" scene. Each finished fade-in starts
 * a timed wait, and a mouse release during that wait cancels it and fades out early. When the game
 * status is Starting, it also reads StreamingAssets/Survey.txt into a global survey value.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
	protected exSprite publisherLogo;
	/// <summary>
	/// True only between a finished fade-in and the end of the wait or a skip, so clicks during
	/// fades are ignored.
	/// </summary>
	protected bool isCanSkip=false;
	protected float numWaitingTime=2.0f; 
	
    protected string nameToShow = "Publisher";
	
	void Start ()
	{
		publisherLogo = GameObject.Find("PublisherLogo").GetComponent<exSprite>();
		StartCoroutine(LoadSplashScreen(nameToShow));

        if (GlobalDefines.Instance.GameStatus == GameStatus.Starting)
		{
			StartCoroutine(LoadSurveyData());
		}
		
	}
	
	private void FinishedLogoFadeIn(Ex2dAnimation anim)
	{
		isCanSkip = true;
		// Started by name so LateUpdate can cancel it with StopCoroutine("Waiting").
		StartCoroutine("Waiting");
		
	}
	
	IEnumerator Waiting()
	{
		yield return new WaitForSeconds(numWaitingTime);
		isCanSkip = false;
		FadeOutLogo ();
	}
	
	private void FadeOutLogo ()
	{

		FadeSpriteEx2d.Do(publisherLogo,Ex2dAnimation.ANIM_MODE.FromTo,
			new Color(1,1,1, 1), new Color(1,1,1, 0), 
			new Ex2dAnimation.Interpolator(Ex2dAnimation.linear),
			1f, 0f, null, FinishedLogoFadeOut);
	}
	
	private void FinishedLogoFadeOut(Ex2dAnimation anim)
	{
	    if (nameToShow == "Publisher")
	    {
	        // Switching the name here makes the next fade-out take the else branch, so the
	        // sequence runs exactly two logos.
	        nameToShow = "developer_logo";
	        StartCoroutine(LoadSplashScreen(nameToShow));
	    }
	    else
	        FinishedLogoFadeOut();
	   

	}

    private void FinishedLogoFadeOut()
    {
        Time.timeScale = 1.0f;
        Application.LoadLevel("Movie");

    }
	
	void LateUpdate ()
	{
		if (isCanSkip && Input.GetMouseButtonUp(0))
		{
			// Cleared before fading so a second click in the same hold cannot start another
			// fade-out.
			isCanSkip = false;
			StopCoroutine("Waiting");
            FadeOutLogo();
		}
	}
	
	IEnumerator LoadSurveyData()
	{
		WWW	www = new WWW ("file://" + Application.dataPath + "/StreamingAssets/Survey.txt");
		yield return www;
		
		GlobalDefines.Instance.SurveyPath = www.text;
	}
	
    IEnumerator LoadSplashScreen(string nameItem)
    {
        if (nameItem == "Publisher")
        {
            WWW www = new WWW("file://" + Application.dataPath + "/StreamingAssets/Logo/" + nameItem + ".jpg");
            yield return www;
            publisherLogo.renderer.material.mainTexture = www.texture;
        }
        else
            publisherLogo.renderer.material.mainTexture = Resources.Load("System/" + nameItem) as Texture;

        FadeSpriteEx2d.Do(publisherLogo, Ex2dAnimation.ANIM_MODE.FromTo,
            new Color(1, 1, 1, 0), new Color(1, 1, 1, 1),
            new Ex2dAnimation.Interpolator(Ex2dAnimation.linear),
            1f, 0.5f, null, FinishedLogoFadeIn);
    }
	

    void OnApplicationQuit()
    {
    }

}
