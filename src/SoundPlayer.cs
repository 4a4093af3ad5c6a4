/*
 * Plays background music, jingles and sound effects from three clip arrays indexed by the int
 * constants. Awake adds one looping music source, one jingle source and a pool of eight effect
 * sources to this object. On app pause it saves the music and jingle playback positions and stops
 * all effects; on resume it restarts music and jingle from those positions, while effects stay
 * stopped. The singleton instance is assigned in Awake.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    public const int BGM_TITLE = 0;
    public const int BGM_GAME = 1;
    public const int BGM_GAME_FUE = 2;
    public const int BGM_SAMBA = 3;

    public const int JINGLE_TSUCHINOKO_GET = 0;
    public const int JINGLE_TSUCHINOKO_GET2 = 1;
    public const int JINGLE_TSUCHINOKO_GET3 = 2;
    public const int JINGLE_TSUCHINOKO_GET4 = 3;

    public const int SE_BUTTON = 0;
    public const int SE_POT = 1;
    public const int SE_TSUCHINOKO = 2;
    public const int SE_TSUCHINOKO_TAIL = 3;
    public const int SE_TSUCHINOKO_TAIL2 = 4;
    public const int SE_TSUCHINOKO_TAIL3 = 5;
    public const int SE_TSUCHINOKO_IN = 6;
    public const int SE_TSUCHINOKO_VOICE = 7;
    public const int SE_TSUCHINOKO_GET = 8;
    public const int SE_TSUCHINOKO_GET2 = 9;
    public const int SE_TSUCHINOKO_GET3 = 10;
    public const int SE_TSUCHINOKO_GET4 = 11;
    public const int SE_TICKET = 12;
    public const int SE_OMANJYU = 13;
    public const int SE_PAPER = 14;
    public const int SE_TSUCHINOKO_GATHER = 15;
    public const int SE_SAKE = 16;
    public const int SE_TSUCHINOKO_POT = 17;
    public const int SE_WALK = 18;
    public const int SE_DOOR = 19;
    public const int SE_WIND = 20;
    public const int SE_BIRD = 21;
    public const int SE_TSUCHINOKO_MARK = 22;
    public const int SE_TSUCHINOKO_STARTLE = 23;
    public const int SE_NEWS = 24;

    /// <summary>
    /// Aliases for effect indices; each member's value equals the matching SE_ constant, so casting
    /// it to int gives an index into se.
    /// </summary>
    public enum SE
    {
        CANCEL = SE_BUTTON,
        TSUCHINOKO_UP = SE_TSUCHINOKO,
        TSUCHINOKO_TAIL1 = SE_TSUCHINOKO_TAIL,
        PLAYER_NET = SE_TSUCHINOKO_IN,
        TSUCHINOKO_VOICE = SE_TSUCHINOKO_VOICE,
        TSUCHINOKO_RARE = SE_TSUCHINOKO_GET,
        TSUCHINOKO_SUPER = SE_TSUCHINOKO_GET2,
        TSUCHINOKO_ULTRA = SE_TSUCHINOKO_GET3,
        TSUCHINOKO_KING = SE_TSUCHINOKO_GET4,
        OPEN_DIALOG = SE_PAPER,
    }

    public AudioClip[] bgm = null;
    public AudioClip[] jingle = null;
    public AudioClip[] se = null;

    private AudioSource bgmSource = null;
    private AudioSource jingleSource = null;
    private int bgmTimeSamples = 0;
    private int jingleTimeSamples = 0;

    private AudioSource[] seSources = new AudioSource[8];

    /// <summary>
    /// Both volumes start at 0, so sounds play silently until SetBgmVolume or SetSeVolume provides
    /// a level.
    /// </summary>
    private float bgmVolume = 0.0f;
    private float seVolume = 0.0f;

    private static SoundPlayer instance = null;

    // Use this for initialization

    private void Awake()
    {
        instance = this;

        this.bgmSource = this.gameObject.AddComponent<AudioSource>();
        this.bgmSource.loop = true;

        this.jingleSource = this.gameObject.AddComponent<AudioSource>();

        for (int i = 0; i < this.seSources.Length; i++)
        {
            this.seSources[i] = this.gameObject.AddComponent<AudioSource>();
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            this.OnSuspend();
        }
        else
        {
            this.OnResume();
        }
    }

    private void OnSuspend()
    {
        this.bgmTimeSamples = this.SuspendAudioSource(this.bgmSource);
        this.jingleTimeSamples = this.SuspendAudioSource(this.jingleSource);
        this.StopAllSe();
    }

    private void OnResume()
    {
        this.ResumeAudioSource(this.bgmSource, this.bgmTimeSamples);
        this.ResumeAudioSource(this.jingleSource, this.jingleTimeSamples);
    }

    private int SuspendAudioSource(AudioSource source)
    {
        if (source.clip == null)
        {
            // -1 means there is nothing to restore; ResumeAudioSource checks for it before
            // touching the source.
            return -1;
        }

        if (source.isPlaying == false)
        {
            return -1;
        }

        // The position is read after pausing and is counted in samples, not seconds: for example,
        // a 44100 Hz clip paused 2 s in reports 88200.
        source.mute = true;
        source.Pause();

        return source.timeSamples;
    }

    private void ResumeAudioSource(AudioSource source, int timeSamples)
    {
        if (timeSamples == -1)
        {
            return;
        }

        if (source.clip == null)
        {
            return;
        }

        // Play starts from the beginning, so the saved sample offset is applied right after it,
        // and the mute set on suspend is removed last.
        source.Play();
        source.timeSamples = timeSamples;
        source.mute = false;
    }

    public static SoundPlayer GetInstance()
    {
        return instance;
    }

    public void PlayBgm(int index)
    {
        Debug.Log("PlayBgm(" + index + ")");
        // Requesting the track that is already loaded keeps it playing from its current position;
        // StopBgm clears the clip, so the next request always restarts.
        if (this.bgmSource.clip == this.bgm[index])
        {
            return;
        }

        this.bgmSource.Stop();
        this.bgmSource.clip = this.bgm[index];
        this.bgmSource.Play();
        Debug.Log("bgmVolume : " + this.bgmVolume);
        this.bgmSource.volume = this.bgmVolume;
    }

    public void StopBgm()
    {
        this.bgmSource.Stop();
        this.bgmSource.clip = null;
    }

    public void PlayJingle(int index)
    {
        this.jingleSource.Stop();
        this.jingleSource.clip = this.jingle[index];
        this.jingleSource.Play();
        // Jingles use the music volume, not the effect volume, and SetBgmVolume updates both
        // sources.
        this.jingleSource.volume = this.bgmVolume;
    }

    public void StopJingle()
    {
        this.jingleSource.Stop();
        this.jingleSource.clip = null;
    }

    public void PlaySe(int index, bool isLoop = false)
    {
        foreach (AudioSource source in this.seSources)
        {
            // Uses the first idle source. If all eight are busy the effect is not played, and a
            // looping effect keeps its source busy until StopAllSe.
            if (source.isPlaying)
            {
                continue;
            }

            // Sources are reused, so clip, volume and loop are set again on every play; index must
            // be within se.
            source.clip = this.se[index];
            source.Play();
            source.volume = this.seVolume;
            source.loop = isLoop;
            break;
        }
    }

    public void StopAllSe()
    {
        foreach (AudioSource source in this.seSources)
        {
            source.Stop();
            source.clip = null;
        }
    }

    public void SetBgmVolume(float volume)
    {
        this.bgmVolume = volume;
        this.bgmSource.volume = volume;
        this.jingleSource.volume = volume;
    }

    public void SetSeVolume(float volume)
    {
        this.seVolume = volume;

        for (int i = 0; i < this.seSources.Length; i++)
        {
            this.seSources[i].volume = volume;
        }
    }
}
