/*
 * Drives thunderstorm effects in a scene. If the raio post-process volume is assigned, Start
 * schedules Trovoadas once after a random tempoMin to tempoMax seconds. Trovoadas starts an
 * endless loop. Each cycle either fires a configured skill a few times or plays a lightning flash,
 * then waits another random interval. Raio is a separate entry point that flashes after one second
 * and plays the damage sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;

public class WeatherManager : Singleton<WeatherManager>
{
    public PostProcessVolume raio;
    public float tempoMin = 10f, tempoMax = 30f;
    public AudioSource source;
    public AudioSource sourceDmg;

    public SkillStruct Skill;

    void Start()
    {
        if (raio != null)
        {
            // Without a volume, no storm loop ever starts. Raio can still be called from
            // elsewhere.
            Invoke(nameof(Trovoadas), Random.Range(tempoMin, tempoMax));
        }
    }

    public void Raio()
    {
        StartCoroutine(RaioCorou(0.08f, 4));
    }

    public IEnumerator RaioCorou(float blinkDuration, int blinkCount)
    {
        yield return new WaitForSeconds(1);
        Relampago();
        sourceDmg.Play();
    }

    public void Relampago()
    {
        // A random pitch of 0.8 to 1.2 keeps repeated thunder from sounding identical.
        source.pitch = Random.Range(0.8f, 1.2f);
        source.Play();
        if (!DOTween.IsTweening(raio))
        {
            // The weight runs 0 to 1 in 0.08 s. Eight yoyo loops give four flashes over 0.64 s,
            // ending back at weight 0.
            DOTween.To(x => raio.weight = x, 0, 1, 0.08f).SetLoops(8, LoopType.Yoyo);
        }
    }

    public void Trovoadas()
    {
        StartCoroutine(StartBlink(0.08f, 4));
    }

    public IEnumerator StartBlink(float blinkDuration, int blinkCount)
    {
        while (true)
        {
            // When a skill is configured, lightning strikes replace the plain flash. They fire a
            // few times, with 1.4 to 1.8 s between strikes.
            if (Skill.skill != null)
            {
                for (int i = 0; i < Random.Range(3, 6); i++)
                {
                    yield return new WaitForSeconds(Random.Range(1.4f, 1.8f));
                    StartCoroutine(useSkill());
                }
            }
            else
            {
                Relampago();
            }

            yield return new WaitForSeconds(Random.Range(tempoMin, tempoMax));
        }
    }

    public IEnumerator useSkill()
    {
        // The skill is activated with no owner, a zero direction and quantity 1, at the level
        // stored in Skill.
        Skill.skill.Activate(new SkillActivateInfo()
        {
            own = null,
            dir = Vector2.zero,
            attackIndex = 0,
            skill = Skill.skill,
            skillLevel = Skill.skillLevel,
            quantity = 1
        });
        yield return null;
    }
}
