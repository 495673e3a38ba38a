/*
 * Plays one non-looping clip on the attached AudioSource, optionally ramping its volume up at the
 * start and down at the end. PlaySfx stores the clip settings and schedules Stop. Update then
 * rescales the volume each frame while the clip plays. Stop hands the object back to its
 * SoundManager.
 */
using UnityEngine;

public class SoundCue : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        ElapsedTime += Time.deltaTime;
        if (SoundSource != null && SoundSource.isPlaying && bNeedToFade)
        {
            // Fades scale the stored target volume, not the current one, because this method
            // overwrites the current volume every frame.
            float NewVol = SavedVolume;

            if (SoundSource.time < FadeIn)
            {
                // Linear ramp: with FadeIn 0.5 and volume 0.8, at 0.25 seconds the volume is 0.25
                // * 2 * 0.8 = 0.4.
                NewVol = SoundSource.time * PerFadeIn * NewVol;
            }
            else if (SoundSource.time > SoundSource.clip.length - FadeOut)
            {
                NewVol = (SoundSource.clip.length - SoundSource.time) * PerFadeOut * NewVol;
            }
            SoundSource.volume = NewVol;
        }
    }

    public void Init()
    {
        SoundSource = GetComponent<AudioSource>();
    }

    public void PlaySfx(AudioClip NewClip, SoundManager NewManager, float NewFadeIn = 0.0f, float NewFadeOut = 0.0f, float Pitch = 1.0f, float Volume = 1.0f)
    {
        MyManager = NewManager;
        ElapsedTime = 0.0f;

        if (SoundSource == null)
        {
            SoundSource = GetComponent<AudioSource>();
        }

        if (SoundSource != null)
        {
            SavedVolume = Volume;
            SoundSource.volume = Volume;
            SoundSource.pitch = Pitch;
            SoundSource.loop = false;
            SoundSource.clip = NewClip;

            FadeIn = NewFadeIn;
            FadeOut = NewFadeOut;
            if (FadeIn != 0.0f || FadeOut != 0.0f)
            {
                bNeedToFade = true;

                // If the two fades overlap they are shortened to fit: on a 2 second clip, fades of
                // 1.5 and 1.5 both become 1.
                if (FadeIn + FadeOut > SoundSource.clip.length)
                {
                    if (FadeIn > 0.0f && FadeOut > 0.0f)
                    {
                        FadeIn = SoundSource.clip.length * 0.5f;
                        FadeOut = FadeIn;
                    }
                    else if (FadeIn > 0.0f)
                    {
                        FadeIn = SoundSource.clip.length;
                    }
                    else
                    {
                        FadeOut = SoundSource.clip.length;
                    }
                }

                // When a fade is zero, its reciprocal is never read, because the matching time
                // test in Update can't pass.
                PerFadeIn = 1.0f / FadeIn;
                PerFadeOut = 1.0f / FadeOut;
            }
            else
            {
                bNeedToFade = false;
            }

            // Playback at pitch 2 takes half as long, so a 4 second clip schedules Stop after 2
            // seconds.
            Invoke("Stop", SoundSource.clip.length / Pitch);

            SoundSource.Play();
        }
    }


    void Stop()
    {
        MyManager.StopSfx(gameObject);
    }
    private SoundManager MyManager;
    private float FadeIn;
    private float FadeOut;

    private float PerFadeIn;
    private float PerFadeOut;

    private AudioSource SoundSource;
    private bool bNeedToFade;
    private float ElapsedTime;
    private float SavedVolume;
}
