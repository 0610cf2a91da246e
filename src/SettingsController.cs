/*
 * Mirrors the music and sound settings in two checkboxes. Awake sets their starting state from
 * SoundManager, and the two handlers write each changed state back.
 */
using System.Reflection;
using UnityEngine;

[ObfuscationAttribute(Exclude = true)]
public class SettingsController : MonoBehaviour
{
    public UICheckbox checkboxMusic;
    public UICheckbox checkboxSound;

    void Awake()
    {
        checkboxMusic.startsChecked = SoundManager.enable_music;
        checkboxSound.startsChecked = SoundManager.enable_sound;
    }

    [ObfuscationAttribute(Exclude = true)]
    void OnCheckMusic(bool isChecked)
    {
        SoundManager.set_enable_music(isChecked);
    }

    [ObfuscationAttribute(Exclude = true)]
    void OnCheckSound(bool isChecked)
    {
        SoundManager.set_enable_sound(isChecked);
    }
}
