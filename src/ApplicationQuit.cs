/*
 * Each frame it checks for Escape, which is the Android back button, pauses a running game, and
 * asks the player to confirm before quitting.
 */
using UnityEngine;

public class ApplicationQuit : MonoBehaviour
{
	int count = 0;
	GUISkin skin;
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (Game.isPlaying && !Game.isPaused)
            	Game.UI.OnPausePressed();

            // show dialog
            string msg = "Are you sure you want to exit?";

            DialogManager.Instance.SetLabel("Ok", "Cancel", "Close");
            // Quits only when the callback gets true, and otherwise leaves the game paused.
            DialogManager.Instance.ShowSelectDialog(msg, (r)=>{
                if(r)
                {
                    Application.Quit();
                }
            });
		}
	}

}
