/*
 * Defines the background choices and a struct grouping lighting, colour and direction values for
 * an outdoor scene.
 */
using UnityEngine;

namespace AimTraining
{
    /// <summary>
    /// Indoor is value 0 and so is the default.
    /// </summary>
    public enum TrainingBackground { Indoor, Desert, Rainforest }

    /// <summary>
    /// A mutable struct, so assigning it copies every field.
    /// </summary>
    public struct OutdoorTimeProfile
    {
        public float Daylight;
        public float NightBlend;
        public float Exposure;
        public float SunIntensityScale;
        public float ReflectionIntensity;
        public Color Tint;
        public Color LightColor;
        public Vector3 LightDirection;
        public Color Sky;
        public Color Equator;
        public Color Ground;
        public Vector3 MoonDirection;
    }
}
