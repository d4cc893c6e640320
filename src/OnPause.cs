using UnityEngine;
using UnityEngine.Events;

/**
 * This script triggers events when the game is paused or unpased using its <see cref="GameController"/>
 */
public class OnPause : MonoBehaviour 
{
    /**
     * Event invoked when the game is pased
     */
    public UnityEvent onPause;
    /**
     * Event invoked when the game is unpased
     */
    public UnityEvent onResume;
	
    /**
     * Addes the OnPauseChanged as Listener to the pauseChanged event of the <see cref="GameController"/>.
     */
    void Start () 
    {
        // GameController.Instance has to exist before Start runs. The listener is never removed,
        // so it stays registered after this object is destroyed.
        GameController.Instance.pauseChanged.AddListener(OnPauseChanged);
	}

    /**
     *Is invoked when the pause of the game is changed and calls either onPause or onResume based on the pause status of the game.
     *@paramter paused is true if the game is paused. Otherwise false.
     */
    void OnPauseChanged(bool paused)
    {
        // Only the new pause state is passed on; onPause or onResume runs each time the controller
        // raises pauseChanged, even if the state did not change.
        if (paused)
            onPause.Invoke();
        else
            onResume.Invoke();
    }
}
