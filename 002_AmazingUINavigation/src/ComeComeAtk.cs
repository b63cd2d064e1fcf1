/*
 * Counts kills made by a projectile for the skill that fired it. When the killer is a ComeCome,
 * each kill adds 2, or 10 for a boss, to that skill's count, and the skill level is updated after
 * each kill.
 */
using UnityEngine;

/// <summary>
/// ComeCome_script adiciona contador de captura na habilidade Come Come
/// </summary>
public class ComeComeAtk : MonoBehaviour
{
    private Projectile projectile;
    
    private void Awake()
    {
        projectile = GetComponent<Projectile>();
        projectile.onKill += Projectile_onKill;
    }

    private void Projectile_onKill(Actor killer, Actor victim)
    {
        if (killer is ComeCome comeCome) 
        {
            var value = 2;
            
            if (victim != null)
            {
                if (victim is Enemy enemy && enemy.boss) value = 10;
            }
            
            comeCome.AddAvsorved(value);
            comeCome.UpdateSkillLevel();
        }
    }
}
