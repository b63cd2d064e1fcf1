/*
 * On every enable, calls the shared WeatherManager's Raio method.
 */
using UnityEngine;

public class Raio : MonoBehaviour
{
    private void OnEnable()
    {
        Singleton<WeatherManager>.Instance.Raio();
    }
}
