/*
 * Rain weather driven by the shared strength. Start records each rain system's base emission rate
 * and starts a loop that tries a special trigger every 10 s. Each frame, emission rates, the
 * darkness volume weight and rain volume scale with strength, and the object follows the camera.
 * At full strength the trigger casts the skill several times with lightning after each cast. From
 * 0.7 up to below 1, it only flashes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class RainClimatic : BaseClimatic
{
    public StudioEventEmitter audioChuva;
    public StudioEventEmitter audioRelampago;
    public StudioEventEmitter audioRaio;

    public List<ParticleSystem> chuva = new List<ParticleSystem>();
    public PostProcessVolume escuro;
    public PostProcessVolume raio;
    public SkillStruct Skill;
    private List<float> originalRates = new List<float>(); // Armazenará a taxa de emissão original de cada sistema
    private Transform cameraTransform;
    public override void Start()
    {
        base.Start();
        StartCoroutine(StartBlink());


        foreach (var p in chuva)
        {
            if (p != null)
            {
                var emission = p.emission;
                originalRates.Add(emission.rateOverTime.constant);
            }
            else
            {
                // A null system stores 0 so that originalRates stays index-aligned with chuva.
                originalRates.Add(0);
            }
        }

        cameraTransform = Camera.main.transform;
    }

    public override void Update()
    {
        base.Update();
        // Atualiza a taxa de emissão das partículas com base no estado atual da chuva
        for (int i = 0; i < chuva.Count; i++)
        {
            if (chuva[i] != null)
            {
                var emission = chuva[i].emission;
                // The rate is the base rate times strength. A base of 200 at strength 0.5 gives
                // 100.
                float newRate = originalRates[i] * eventStrenght;
                emission.rateOverTime = newRate; // Ajusta a taxa de acordo com o valor atual de chuva
            }
        }



        escuro.weight = eventStrenght;
        audioChuva.EventInstance.setVolume(eventStrenght);
        transform.position = cameraTransform.position;
    }

    public void Relampago()
    {
        audioRelampago.Play();
        // Eight yoyo loops of 0.08 s take raio.weight from 0 to 0.5 and back four times, about
        // 0.64 s in all. A flash already running is not restarted.
        if (!raio.DOIsTweening())
            DOTween.To((x) => raio.weight = x, 0, 0.5f, 0.08f).SetLoops(8, LoopType.Yoyo);

    }
    public IEnumerator StartBlink(float blinkDuration = 0.08f, int blinkCount = 4)
    {
        while (true)
        {
            // Integer Random.Range excludes its maximum, so this always waits 10 s.
            yield return new WaitForSeconds(Random.Range(10, 11));
            yield return EventSpecialTrigger();
        }

    }



    public override IEnumerator EventSpecialTrigger(float value = 0)
    {
        if (eventStrenght == 1)
        {
            // The loop bound is drawn again from 3 to 5 at each check, so the number of casts
            // varies. Each cast waits 1.4 to 1.8 s and runs as its own coroutine.
            if (Skill.skill != null)
                for (int i = 0; i < Random.Range(3, 6); i++)
                {
                    yield return new WaitForSeconds(Random.Range(1.4f, 1.8f));
                    StartCoroutine(useSkill());
                }

            yield break;

        }
        else if (eventStrenght < 1 && eventStrenght >= 0.7)
        {
            Relampago();
            yield break;
        }


    }

    public IEnumerator useSkill()
    {
        Skill.skill.Activate(new SkillActivateInfo
        {
            own = null,
            dir = Vector2.zero,
            attackIndex = 0,
            skill = Skill.skill,
            skillLevel = Skill.skillLevel,
            quantity = 1
        });

        // Lightning and thunder come 2.7 s after the skill activates.
        yield return new WaitForSeconds(2.7f);
        Relampago();
        audioRaio.Play();

        yield return null;
    }
}
