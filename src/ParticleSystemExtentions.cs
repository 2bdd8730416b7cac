/*
 * Sets a particle system's start color to one fixed color, written through a copy of its main
 * module.
 */
using UnityEngine;

public static class ParticleSystemExtentions {
    public static void SetStartColor(this ParticleSystem particle, Color color) {
        ParticleSystem.MinMaxGradient startColor = new ParticleSystem.MinMaxGradient {
            mode  = ParticleSystemGradientMode.Color,
            color = color
        };
        ParticleSystem.MainModule mainModule   = particle.main;
        mainModule.startColor = startColor;
    }
}
