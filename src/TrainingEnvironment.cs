/*
 * Builds and switches among three backdrop themes for the training scene, and puts back the camera
 * and render settings it changed once it is destroyed. Initialize records the camera's clear flags
 * and background, the scene fog and the skybox, subscribes to settings changes and selects Indoor.
 * Select builds a theme's objects under its own child root the first time that theme is picked,
 * then keeps only that root active. ApplyBackdrop sets the skybox, clear flags, background colour,
 * fog and lighting from a time-of-day profile. Settings changes recolour the indoor walls, or
 * reapply the outdoor backdrop when the hour for the selected theme has changed.
 */
using UnityEngine;

namespace AimTraining
{
    public sealed class TrainingEnvironment : MonoBehaviour
    {
        TrainingMaterialFactory materials;
        Camera view;
        TrainingLighting lighting;
        TrainingSettings settings;
        /// <summary>
        /// One root object per theme built so far; later selections of the same theme reuse it, so
        /// each theme is built at most once.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<TrainingBackground, GameObject> scenery =
            new System.Collections.Generic.Dictionary<TrainingBackground, GameObject>();
        /// <summary>
        /// Shared by the four room walls so that ApplyWallColor can recolour them all at once;
        /// stays null until the indoor theme has been built.
        /// </summary>
        Material wallMaterial;
        Texture2D indoorSurface;
        Material desertSkybox, rainforestSkybox, originalSkybox;
        /// <summary>
        /// Parent used by Shape and BuildOutdoorFloor; Select sets it just before calling a build
        /// method, so those helpers only place objects correctly during a build.
        /// </summary>
        Transform buildRoot;
        CameraClearFlags originalClearFlags;
        Color originalBackground, originalFogColor;
        bool originalFog;
        FogMode originalFogMode;
        float originalFogDensity;
        bool initialized;

        public TrainingBackground Selected { get; private set; }
        /// <summary>
        /// Hour last passed to OutdoorTimeOfDay.Evaluate, with -1 meaning none yet; ApplySettings
        /// compares against it to avoid rebuilding the backdrop when the outdoor hour is unchanged.
        /// </summary>
        float appliedHour = -1f;

        public void Initialize(Camera camera, TrainingSettings appearance, Texture2D surface,
            Material desertPanorama, Material rainforestPanorama, TrainingLighting themeLighting,
            TrainingMaterialFactory materialFactory)
        {
            materials = materialFactory;
            lighting = themeLighting;
            indoorSurface = surface;
            // The panoramas are copied, so the exposure and tint writes in ApplyBackdrop change
            // these copies and not the passed-in assets; OnDestroy destroys the copies.
            desertSkybox = desertPanorama != null ? new Material(desertPanorama) : null;
            rainforestSkybox = rainforestPanorama != null ? new Material(rainforestPanorama) : null;
            // Scene and camera state is captured before anything here changes it, so the indoor
            // theme can fall back to this skybox and OnDestroy can restore everything.
            originalSkybox = RenderSettings.skybox;
            settings = appearance;
            // The handler is removed again in OnDestroy.
            settings.Changed += ApplySettings;
            view = camera;
            originalClearFlags = view.clearFlags;
            originalBackground = view.backgroundColor;
            originalFog = RenderSettings.fog;
            originalFogMode = RenderSettings.fogMode;
            originalFogColor = RenderSettings.fogColor;
            originalFogDensity = RenderSettings.fogDensity;
            // This must be set before the Select call below, because Select returns early while it
            // is false.
            initialized = true;
            Select(TrainingBackground.Indoor);
        }

        public void Select(TrainingBackground background)
        {
            if (!initialized) return;
            if (!scenery.TryGetValue(background, out GameObject environment))
            {
                environment = new GameObject(background + " Scenery");
                environment.transform.SetParent(transform, false);
                buildRoot = environment.transform;
                // A value with no case here still gets an empty root, which is cached and
                // activated like the others.
                switch (background)
                {
                    case TrainingBackground.Indoor: BuildIndoor(); break;
                    case TrainingBackground.Desert: BuildDesert(); break;
                    case TrainingBackground.Rainforest: BuildRainforest(); break;
                }
                scenery.Add(background, environment);
            }

            // Only the active theme stays enabled.
            foreach (System.Collections.Generic.KeyValuePair<TrainingBackground, GameObject> themeRoot in scenery)
                themeRoot.Value.SetActive(themeRoot.Key == background);
            Selected = background;
            ApplyBackdrop(background);
            // Pushes the new and re-enabled colliders' transforms into the physics engine at once,
            // so physics queries made before the next simulation step see the selected scenery.
            Physics.SyncTransforms();
        }

        Material MakeMaterial(Color color, bool glowing = false) => materials.Create(color, glowing);

        /// <summary>
        /// Creates a primitive under buildRoot at a local position and scale; only shapes marked
        /// solid keep their collider, which limits blocking geometry to floors, walls and grounds.
        /// </summary>
        GameObject Shape(string label, PrimitiveType shape, Vector3 position, Vector3 scale,
            Material material, bool solid = false)
        {
            GameObject item = GameObject.CreatePrimitive(shape);
            item.name = label;
            item.transform.SetParent(buildRoot, false);
            item.transform.localPosition = position;
            item.transform.localScale = scale;
            // Assigning sharedMaterial keeps the renderers on the same material instance, so a
            // later colour change on wallMaterial reaches every wall.
            item.GetComponent<Renderer>().sharedMaterial = material;
            if (!solid)
            {
                Collider itemCollider = item.GetComponent<Collider>();
                // The collider is disabled first because Destroy takes effect only at the end of
                // the frame, and it must not block physics until then.
                itemCollider.enabled = false;
                Destroy(itemCollider);
            }
            return item;
        }

        /// <summary>
        /// Encloses a room spanning x -12 to 12 and z -11 to 13, with a ceiling at height 8; the
        /// floor slab reaches from z -9 to 21.
        /// </summary>
        void BuildIndoor()
        {
            Material floorMaterial = MakeMaterial(new Color(0.16f, 0.20f, 0.25f));
            wallMaterial = MakeMaterial(settings.WallColor);
            // The surface texture is optional; with it, walls tile 6 by 2 and the floor 12 by 15,
            // otherwise both stay plain colours.
            if (indoorSurface != null)
            {
                wallMaterial.SetTexture("_BaseMap", indoorSurface);
                wallMaterial.SetTextureScale("_BaseMap", new Vector2(6f, 2f));
                floorMaterial.SetTexture("_BaseMap", indoorSurface);
                floorMaterial.SetTextureScale("_BaseMap", new Vector2(12f, 15f));
                floorMaterial.SetFloat("_Smoothness", 0.2f);
            }
            Material trim = MakeMaterial(new Color(0.08f, 0.11f, 0.16f));
            Material ceilingGlow = MakeMaterial(new Color(0.82f, 0.91f, 1f), true);
            Material wallLight = MakeMaterial(new Color(0.25f, 0.85f, 1f), true);
            Shape("Floor", PrimitiveType.Cube, new Vector3(0, -0.15f, 6), new Vector3(24, .3f, 30), floorMaterial, true);
            Shape("Back wall", PrimitiveType.Cube, new Vector3(0, 4, 13), new Vector3(24, 8, .3f), wallMaterial, true);
            Shape("Left wall", PrimitiveType.Cube, new Vector3(-12, 4, 1), new Vector3(.3f, 8, 24), wallMaterial, true);
            Shape("Right wall", PrimitiveType.Cube, new Vector3(12, 4, 1), new Vector3(.3f, 8, 24), wallMaterial, true);
            Shape("Ceiling", PrimitiveType.Cube, new Vector3(0, 8, 1), new Vector3(24, .3f, 24), trim, true);
            Shape("Rear wall", PrimitiveType.Cube, new Vector3(0, 4, -11), new Vector3(24, 8, .30f), wallMaterial, true);
            // Eleven seams at x -10 to 10, two apart, sitting just in front of the back wall's
            // face at z 12.85.
            for (int panel = -5; panel <= 5; panel++)
                Shape("Wall panel seam", PrimitiveType.Cube, new Vector3(panel * 2, 4, 12.82f),
                    new Vector3(.035f, 8, .02f), trim);
            // Four glowing strips at z -6, -1, 4 and 9, just below the ceiling.
            for (int light = 0; light < 4; light++)
                Shape("Ceiling light", PrimitiveType.Cube, new Vector3(0, 7.8f, -6 + light * 5),
                    new Vector3(18f, .06f, .3f), ceilingGlow);
            Shape("Lower wall light", PrimitiveType.Cube, new Vector3(0, .25f, 12.8f), new Vector3(23, .06f, .05f), wallLight);
            // Eight pillars along the side walls, at x -11.7 and 11.7 and at z -8, -2, 4 and 10.
            for (int side = -1; side <= 1; side += 2)
                for (int pillar = 0; pillar < 4; pillar++)
                    Shape("Structural pillar", PrimitiveType.Cube,
                        new Vector3(side * 11.7f, 4f, -8 + pillar * 6), new Vector3(.35f, 8f, .45f), trim);
        }

        /// <summary>
        /// Does nothing until the indoor walls exist or when their colour already matches;
        /// reflections are refreshed only while the indoor theme is showing.
        /// </summary>
        void ApplyWallColor()
        {
            if (wallMaterial == null || wallMaterial.color == settings.WallColor) return;
            wallMaterial.color = settings.WallColor;
            if (Selected == TrainingBackground.Indoor) lighting.RefreshReflections();
        }

        /// <summary>
        /// Handler for settings.Changed. The indoor backdrop always uses the default hour, so only
        /// an outdoor theme whose hour now differs from appliedHour is reapplied.
        /// </summary>
        void ApplySettings()
        {
            ApplyWallColor();
            if (initialized && Selected != TrainingBackground.Indoor &&
                appliedHour != settings.GetOutdoorHour(Selected))
                ApplyBackdrop(Selected);
        }

        /// <summary>
        /// With a desert panorama, the sky material supplies the visuals and only an invisible
        /// ground collider is built; otherwise the whole scene is built from primitives.
        /// </summary>
        void BuildDesert()
        {
            if (desertSkybox != null)
            {
                BuildOutdoorFloor();
                return;
            }

            Material sand = MakeMaterial(new Color(.78f, .59f, .32f));
            Material duneMaterial = MakeMaterial(new Color(.88f, .68f, .38f));
            Material mesaMaterial = MakeMaterial(new Color(.48f, .3f, .17f));
            Material cactus = MakeMaterial(new Color(.22f, .38f, .16f));
            Shape("Sand ground", PrimitiveType.Cube, new Vector3(0, -0.2f, 25), new Vector3(250, .4f, 250), sand, true);
            // Eleven dune and mesa pairs spread across x; for d = 0, x is -75, giving a dune at z
            // 48 with height 9 and a mesa at x -127.5, z 90.
            for (int d = 0; d < 11; d++)
            {
                float x = (d - 5) * 15f;
                Shape("Dune", PrimitiveType.Sphere, new Vector3(x, -1.5f, 48 + d % 3 * 10),
                    new Vector3(34, 9 + d % 4 * 2, 26), duneMaterial);
                Shape("Sandstone mesa", PrimitiveType.Cube, new Vector3(x * 1.7f, 5, 90 + d % 2 * 15),
                    new Vector3(16f, 10 + d % 3 * 4, 12f), mesaMaterial);
            }
            // Cacti and rocks alternate sides as they move away; c = 0 places a trunk at x -8, z
            // 15 and c = 1 places one at x 9.2, z 18.
            for (int c = 0; c < 8; c++)
            {
                float side = c % 2 == 0 ? -1 : 1;
                Vector3 p = new Vector3(side * (8 + c * 1.2f), 1.6f, 15 + c * 3);
                Shape("Cactus trunk", PrimitiveType.Capsule, p, new Vector3(.5f, 1.6f, .5f), cactus);
                Shape("Cactus arm", PrimitiveType.Cube, p + new Vector3(.45f, .2f, 0), new Vector3(.8f, .3f, .3f), cactus);
                Shape("Cactus tip", PrimitiveType.Capsule, p + new Vector3(.8f, .6f, 0), new Vector3(.3f, .5f, .3f), cactus);
                Shape("Rock", PrimitiveType.Sphere, new Vector3(side * (6 + c), .3f, 9 + c * 4),
                    new Vector3(1.6f, .9f, 1.2f), mesaMaterial);
            }
        }

        /// <summary>
        /// Like BuildDesert, this builds only a ground collider when a rainforest panorama exists.
        /// </summary>
        void BuildRainforest()
        {
            if (rainforestSkybox != null)
            {
                BuildOutdoorFloor();
                return;
            }

            Material dirt = MakeMaterial(new Color(.15f, .23f, .10f));
            Material trunkMaterial = MakeMaterial(new Color(.28f, .16f, .08f));
            Material darkCanopy = MakeMaterial(new Color(.10f, .35f, .13f));
            Material lightCanopy = MakeMaterial(new Color(.22f, .45f, .12f));
            Material rockMaterial = MakeMaterial(new Color(.25f, .3f, .24f));
            Shape("Forest ground", PrimitiveType.Cube, new Vector3(0, -0.2f, 25), new Vector3(200, .4f, 200), dirt, true);
            // Trees come in pairs sharing a z, because tree / 2 is integer division: trees 0 and 1
            // are both at z -8, at x -8 and 11. Heights cycle through 8, 9.5, 11 and 12.5.
            for (int tree = 0; tree < 28; tree++)
            {
                float side = tree % 2 == 0 ? -1 : 1;
                float x = side * (8 + (tree % 7) * 3);
                float z = -8 + (tree / 2) * 4;
                float height = 8 + tree % 4 * 1.5f;
                // Centring the trunk at height / 2 and scaling the capsule by height / 2 puts its
                // base at the ground, and the canopy sits at its top.
                Shape("Tree trunk", PrimitiveType.Capsule, new Vector3(x, height / 2f, z),
                    new Vector3(.8f, height / 2, .8f), trunkMaterial);
                Shape("Tree canopy", PrimitiveType.Sphere, new Vector3(x, height, z), new Vector3(7, 5, 7),
                    tree % 2 == 0 ? darkCanopy : lightCanopy);
                Shape("Underbrush", PrimitiveType.Sphere, new Vector3(x, .5f, z + 1), new Vector3(3, 1.5f, 2),
                    lightCanopy);
            }
            // Seven distant canopies along x -18 to 18 at z 65, and seven rocks along x -12 to 12
            // at z 28.
            for (int distant = -3; distant <= 3; distant++)
            {
                Shape("Distant canopy", PrimitiveType.Sphere, new Vector3(distant * 6, 8f, 65),
                    new Vector3(10f, 14f, 10f), darkCanopy);
                Shape("Mossy rock", PrimitiveType.Sphere, new Vector3(distant * 4, .4f, 28),
                    new Vector3(2.5f, 1.2f, 2), rockMaterial);
            }
        }

        /// <summary>
        /// Adds a collider with no renderer, the same size and position as the rainforest ground,
        /// so the ground still blocks physics while a panorama provides the visuals.
        /// </summary>
        void BuildOutdoorFloor()
        {
            GameObject floor = new GameObject("Ground collider");
            floor.transform.SetParent(buildRoot, false);
            floor.transform.localPosition = new Vector3(0, -.2f, 25);
            BoxCollider box = floor.AddComponent<BoxCollider>();
            box.size = new Vector3(200, .4f, 200);
        }

        void ApplyBackdrop(TrainingBackground background)
        {
            bool indoor = background == TrainingBackground.Indoor;
            bool desert = background == TrainingBackground.Desert;
            // Indoor gets no panorama, and neither does an outdoor theme whose copy is null, which
            // sends it to the solid-colour and fog path below.
            Material panorama = indoor ? null : desert ? desertSkybox : rainforestSkybox;
            appliedHour = indoor ? OutdoorTimeOfDay.DefaultHour : settings.GetOutdoorHour(background);
            OutdoorTimeProfile timeOfDay = OutdoorTimeOfDay.Evaluate(appliedHour, background);
            if (panorama != null)
            {
                panorama.SetFloat("_Exposure", timeOfDay.Exposure);
                panorama.SetColor("_TimeTint", timeOfDay.Tint);
                panorama.SetFloat("_NightBlend", timeOfDay.NightBlend);
                panorama.SetVector("_MoonDirection", timeOfDay.MoonDirection);
            }
            RenderSettings.skybox = panorama != null ? panorama : originalSkybox;
            view.clearFlags = panorama != null ? CameraClearFlags.Skybox : CameraClearFlags.SolidColor;
            // Outdoors, the background blends from a night blue to the theme's day colour by
            // Daylight; at Daylight 0.5 the desert gets the colour midway between the two.
            view.backgroundColor = indoor ? new Color(.12f, .16f, .22f) :
                Color.Lerp(new Color(.025f, .04f, .09f), desert ? new Color(.51f, .73f, .88f) : new Color(.42f, .59f, .50f),
                    timeOfDay.Daylight);
            // Fog is turned on only for procedural outdoor scenes. Its colour follows the
            // background so that distant shapes fade into it, while mode and density are written
            // even when fog is off.
            RenderSettings.fog = !indoor && panorama == null;
            RenderSettings.fogMode = FogMode.ExponentialSquared;
            RenderSettings.fogColor = view.backgroundColor;
            RenderSettings.fogDensity = desert ? .005f : .013f;
            lighting.Apply(background, panorama, timeOfDay);
        }

        /// <summary>
        /// Unsubscribing runs even without initialization; the restoring steps need the captured
        /// values and so run only after Initialize.
        /// </summary>
        void OnDestroy()
        {
            if (settings != null) settings.Changed -= ApplySettings;
            if (!initialized) return;
            RenderSettings.skybox = originalSkybox;
            if (view != null)
            {
                view.clearFlags = originalClearFlags;
                view.backgroundColor = originalBackground;
            }
            RenderSettings.fog = originalFog;
            RenderSettings.fogMode = originalFogMode;
            RenderSettings.fogColor = originalFogColor;
            RenderSettings.fogDensity = originalFogDensity;
            if (desertSkybox != null) Destroy(desertSkybox);
            if (rainforestSkybox != null) Destroy(rainforestSkybox);
        }
    }
}
