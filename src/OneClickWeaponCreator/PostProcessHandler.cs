/*
 * Applies the scene's post-processing choices to the camera. Once a GenericSceneConfiguration is
 * found, it switches each named image-effect component on or off a single time. After that, every
 * frame keeps the Blur effect enabled only while the game is paused.
 */
using UnityEngine;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class PostProcessHandler : MonoBehaviour
    {
        private bool loadConfiguredFilters = true;
        public static PostProcessHandler Singleton = null;

        void Start()
        {
            Singleton = this;
        }

        /// <summary>
        /// Prefers WeAreTheMainCamera.RealCamera over Camera.main. The component is looked up by
        /// its type name, and a camera without that component is left unchanged.
        /// </summary>
        private void EnableFilterByName(bool enableYes, string filterName)
        {
            // prepare the camera
            Camera camera = Camera.main;
            if (WeAreTheMainCamera.RealCamera)
                camera = WeAreTheMainCamera.RealCamera;
            if (!camera)
                return;

            // affect in the current camera in main camera or other
            if (camera && camera.GetComponent(filterName))
            {
                (camera.GetComponent(filterName) as MonoBehaviour).enabled = enableYes;
            }
        }

        // Update is called once per frame
        void Update()
        {

            // The configuration is searched for every frame; with none in the scene, nothing here
            // runs.
            GenericSceneConfiguration sceneConfiguration = FindObjectOfType(typeof(GenericSceneConfiguration)) as GenericSceneConfiguration;
            if (sceneConfiguration)
            {

                if (loadConfiguredFilters)
                {
                    // Cleared before the calls, so the filters are applied in one frame only, even
                    // if no camera was found in that frame.
                    loadConfiguredFilters = false;
                    EnableFilterByName(sceneConfiguration.DOFEnabled, "DepthOfField");
                    EnableFilterByName(sceneConfiguration.EdgeDetect, "EdgeDetection");
                    EnableFilterByName(sceneConfiguration.SSAO, "ScreenSpaceAmbientOcclusion");
                    EnableFilterByName(sceneConfiguration.SepiaTone, "SepiaTone");
                    EnableFilterByName(sceneConfiguration.FastBloom, "BloomOptimized");
                    EnableFilterByName(sceneConfiguration.NoiseAndGrain, "NoiseAndGrain");
                    // GrayScale
                    EnableFilterByName(sceneConfiguration.GrayScale, "Grayscale");
                    // Blur(it will be disabled)
                    EnableFilterByName(true, "Blur");
                }
                // Blur active only in pause mode
                // prepare the camera
                Camera camera = Camera.main;
                if (WeAreTheMainCamera.RealCamera)
                    camera = WeAreTheMainCamera.RealCamera;
                if (!camera)
                    return;

                // Blur follows the static PAUSE_MODE every frame, overriding the enable done in
                // the one-time load.
                if (camera && camera.GetComponent("Blur"))
                {
                    (camera.GetComponent("Blur") as MonoBehaviour).enabled = GenericSceneConfiguration.PAUSE_MODE;
                }

            }
        }
    }
}
