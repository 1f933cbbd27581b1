/*
 * Makes tinted copies of two imported template materials, a plain surface and an emissive one, and
 * keeps every copy so they can be destroyed with the component. Initialize must supply both
 * templates before Create is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AimTraining
{
    /// <summary>Runtime-colored instances of imported materials for menus and targets.</summary>
    public sealed class TrainingMaterialFactory : MonoBehaviour
    {
        private Material surfaceTemplate;
        private Material emissionTemplate;
        private readonly List<Material> instances = new List<Material>();

        public void Initialize(Material surface, Material emission)
        {
            // Both templates are required because Create picks between them by the glowing flag.
            if (surface == null || emission == null)
                throw new System.InvalidOperationException(
                    "Assign the training surface and emission material templates in TrainingBootstrap.");
            surfaceTemplate = surface;
            emissionTemplate = emission;
        }

        /// <summary>Creates a runtime-colored instance of the imported Built-in material.</summary>
        public Material Create(Color color, bool glowing = false)
        {
            // Each call clones a template, so changing one instance's color doesn't affect the
            // templates or other instances.
            Material material = new Material(glowing ? emissionTemplate : surfaceTemplate) { color = color };
            material.SetFloat("_Smoothness", 0.05f);
            // Emission is the color doubled, so pure red (1, 0, 0) glows at (2, 0, 0).
            if (glowing) material.SetColor("_EmissionColor", color * 2f);
            instances.Add(material);
            return material;
        }

        private void OnDestroy()
        {
            // Materials made at run time are not freed automatically, so every tracked instance is
            // destroyed here.
            foreach (Material material in instances) Destroy(material);
        }
    }
}
