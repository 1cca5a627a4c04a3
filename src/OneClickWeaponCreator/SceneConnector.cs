/*
 * Keeps one persistent object that switches scenes behind a fading loading screen: a level request
 * only stores the index and sets a flag, and Update fades in, loads once fading reaches 1, then
 * fades out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class SceneConnector : MonoBehaviour 
    {

    	bool levelToLoad;
        int actualLevel = 1;
        public static SceneConnector Singleton = null;
    	GameObject SceneConnectorCamera;
    	Fadeable LoadingBG;

        void Start()
        {
            // Survives scene loads, so Update keeps driving the fade-out after the new scene
            // starts.
            DontDestroyOnLoad(gameObject);
        	Singleton = this;
    		SceneConnectorCamera = GameObject.Find("SceneConnectorCamera");
    		SceneConnectorCamera.gameObject.SetActive(false);
    		LoadingBG = GameObject.Find("LoadingBG").GetComponent<Fadeable>();
			GoToLevelByIndex(actualLevel);
        }
        
        public void GoToMenu()
        {
        	GoToLevelByIndex(1);
        }

        public void GoToActualLevel()
        {
        	GoToLevelByIndex(actualLevel);
        }   

        public static void JustReloadActualScene()
        {
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }     

        public void GoToLevelByIndex(int levelIndex)
        {
        	if(PostProcessHandler.Singleton)
        	{
				PostProcessHandler.Singleton.gameObject.SetActive(true);
        	}
			// Loading is deferred to Update, so calling again before the fade completes just
			// retargets actualLevel.
			levelToLoad = true;
			actualLevel = levelIndex;
        }

        void Update()
        {
        	LoadingBG.speed = 2;
        	// The loading screen is hidden once the fade has fallen fully to 0.
        	LoadingBG.gameObject.SetActive(LoadingBG.GetFading() > 0);
        	if(levelToLoad)
        	{
				LoadingBG.IncrementFading();
				if(LoadingBG.fading >=1)
				{
		        	SceneManager.LoadScene(actualLevel);
		        	levelToLoad = false;
				}
        	}
        	else
        	{
        		LoadingBG.DecrementFading();
        		// Index 1 is the level GoToMenu loads, so pause mode is cleared there.
        		if(actualLevel<= 1)
        		{
        			GenericSceneConfiguration.PAUSE_MODE = false;
        		}
        	}
        }

    }
}
