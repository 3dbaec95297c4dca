/*
 * Links a UI toggle to the mute state of one sound channel while a menu is shown. MenuShow sets
 * the toggle on when the channel is unmuted and starts listening, each change writes the mute flag
 * and plays m_toggleSound, and MenuHide stops listening.
 */
using UnityEngine;

public class ToggleChannel : MonoBehaviour
{
    [SerializeField]
    private string m_channel;

    [SerializeField]
    private UIToggle m_toggleOn;

    [SerializeField]
    private string m_toggleSound;

    private bool m_soundEnabled;

    private EventDelegate m_toggleOnChange;

    public ToggleChannel()
    {
    }

    // Use this for initialization

    private void Start()
    {
        m_toggleOnChange = new EventDelegate( ToggleOnChange );
    }

    private void MenuShow()
    {
        var mute = IsMute;
        // Set before the handler is added, so this sync does not reach ToggleOnChange.
        m_toggleOn.value = !mute;
        m_soundEnabled = true;
        m_toggleOn.onChange.Add( m_toggleOnChange );
    }

    private void MenuHide()
    {
        m_toggleOn.onChange.Remove( m_toggleOnChange );
        m_soundEnabled = false;
    }

    private void ToggleOnChange()
    {
        IsMute = !m_toggleOn.value;

        if( m_soundEnabled ) {
            SoundManager.PlaySoundEvent( m_toggleSound );
        }
    }

    private bool IsMute
    {
        get { return SoundManager.GetChannelMute( m_channel ); }
        set { SoundManager.SetChannelMute( m_channel, value ); }
    }
}
