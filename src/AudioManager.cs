/*
 * Plays the game's sound effects from one object that persists across scenes: PlaySound maps each
 * SoundEffect value to its AudioSource, and SetSpeed retunes the perfect-collect sound. The theme
 * and boss tracks swap, each stopping the other before it starts.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    public enum SoundEffect
    {
        LANE_CHANGE,
        COLLECT_NORMAL,
        COLLECT_PERFECT,
        THEME,
        BOSS,
        COUNT,
        UIBUTTONS
    }

    public AudioSource laneChange;
    public AudioSource collectNormal;
    public AudioSource collectPerfect;
    public AudioSource theme;
    public AudioSource boss;
    public AudioSource uiButtons;
    public Vector2 pitchBounds;

    protected override void Awake()
    {
        // The base Awake runs first, then the object is kept across scene loads.
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
    }

    public void SetSpeed(float _progress)
    {
        // Maps _progress linearly from pitchBounds.x to pitchBounds.y without clamping: with
        // bounds (1, 1.5), 0.5 gives 1.25 and 2 gives 2. Only the perfect-collect source is
        // retuned.
        var pitch = pitchBounds.x + (pitchBounds.y - pitchBounds.x) * _progress;
        collectPerfect.pitch = pitch;
    }

    public void PlaySound(SoundEffect _sound)
    {
        // COUNT has no case, so passing it plays nothing.
        switch (_sound)
        {
            case SoundEffect.BOSS:
                theme.Stop();
                boss.Play();
                break;
            case SoundEffect.LANE_CHANGE:
                laneChange.Play();
                break;
            case SoundEffect.COLLECT_NORMAL:
                collectNormal.Play();
                break;
            case SoundEffect.COLLECT_PERFECT:
                collectPerfect.Play();
                break;
            case SoundEffect.THEME:
                boss.Stop();
                theme.Play();
                break;
            case SoundEffect.UIBUTTONS:
                uiButtons.Play();
                break;
        }
    }
}
