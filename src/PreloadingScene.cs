/*
 * Handles the preloading screen's UI root and restarts its looping sprite animations half a second
 * after the screen wakes and after the app resumes. Pausing the app disables every animation under
 * the root.
 */
using UnityEngine;
using System.Collections;

public class PreloadingScene : ScreenManager {

    public override void OnAwake()
    {
        base.OnAwake();
        setRootHeight(Application.loadedLevelName);
        StartCoroutine(timer(0.5f));
    }

    private void setRootHeight(string sceneName)
    {
        // For every scene except "Loading", the root's manual height is set to the main screen
        // height.
        if(sceneName!= "Loading")
            mRoot.manualHeight = ResolutionData.Instance.mainScreen.height;
    }
    
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            UISpriteAnimation[] anim = mRoot.GetComponentsInChildren<UISpriteAnimation>();
            for (int i = 0; i < anim.Length; i++)                
                anim[i].enabled = false;            
        }
        else
        {
            StartCoroutine(timer(0.5f));
        }
    }

    IEnumerator timer(float time)
    {
        yield return new WaitForSeconds(time);
        UISpriteAnimation[] animation = mRoot.GetComponentsInChildren<UISpriteAnimation>();
        for (int i = 0; i < animation.Length; i++)
        {
            if (animation[i].loop)
            {
                // A "lanterna-fb" animation restarts only while its BoxCollider is enabled, so
                // that object must have a BoxCollider. Animations that do not loop stay as they
                // are.
                if (animation[i].namePrefix == "lanterna-fb")
                {
                    if(animation[i].gameObject.GetComponent<BoxCollider>().enabled)
                        animation[i].enabled = true;
                }
                else 
                {
                    animation[i].enabled = true;
                }
            }
        }
    }
}
