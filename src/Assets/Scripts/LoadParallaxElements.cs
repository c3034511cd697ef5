/*
 * Builds the background layer objects for stages 1, 2, 3, 4, 5 and 7 by appending StageObject
 * instances to a list the caller owns. Each public loader reads the camera start values and the
 * newGamePlusActive flag from MainGameScript2 when it is called, so those must already hold the
 * stage's start state. It then picks base Y anchors for the normal world and the underworld and
 * creates each layer with a position, X and Y factors from the static fields, and a
 * ParallaxInNormalWorld tag. New game plus swaps anchors and tags between the two worlds, and
 * Stage 5 builds each room through two private helpers. Loaders only append, so a repeated call
 * adds a second full set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts
{
    /// <summary>
    /// Temporary class to load all cameraElements
    /// </summary>
    public static class LoadParallaxElements
    {
        /// <summary>
        /// Offset subtracted from initCameraYHalfWorld to anchor Stage 2 layers on the half world:
        /// the underworld scrolls in normal play, and the normal-world scrolls in new game plus.
        /// </summary>
        private const float STAGE2HEIGHT = 640;
        /// <summary>
        /// Offset with the same role in Stage 3: initCameraYHalfWorld minus 352 anchors the
        /// underworld layers in normal play and the normal-world layers in new game plus.
        /// </summary>
        private const float STAGE3HEIGHT = 352;

        /// <summary>
        /// Each name pair below holds the values copied into ParallaxXFactor and ParallaxYFactor of
        /// one layer kind. In Stage 1 they rise in the order the layers are added: castle 0.2,
        /// smoke 0.4, then bushes far 0.6, mid 0.8 and close 0.9.
        /// </summary>
        private static float castlePFX = 0.2f,
            castlePFY = 0.2f;

        private static float smokePFX = 0.4f,
            smokePFY = 0.4f;

        private static float bushesFarPFX = 0.6f,
            bushesFarPFY = 0.6f;

        private static float bushesMidPFX = 0.8f,
            bushesMidPFY = 0.8f;

        private static float bushesClosePFX = 0.9f,
            bushesClosePFY = 0.9f;

        public static float treesFarPFX = 0.78f,
            treesFarPFY = 0.78f;

        public static float treesClosePFX = 0.95f,
            treesClosePFY = 0.95f;

        public static float housesFireFarPFX = 0.75f,
            housesFireFarPFY = 0.75f;

        public static float housesFireClosePFX = 0.9f,
            housesFireClosePFY = 0.9f;

        /// <summary>
        /// Cloud X factors fall from close 0.4 to mid 0.2 to far 0.1. The three Y factors have no
        /// initializer, so as static floats they hold 0, and Stage 3 copies that 0 into
        /// ParallaxYFactor of every cloud tile.
        /// </summary>
        private static float cloudsClosePFX = 0.4f,
            cloudsMidPFX = 0.2f, 
            cloudsFarPFX = 0.1f,
            cloudsClosePFY,
            cloudsMidPFY,
            cloudsFarPFY;

        /// <summary>
        /// Mountain factors differ per axis: the close range gets 0.4 in X but 0.2 in Y, and the
        /// far range 0.2 in X and 0.11 in Y.
        /// </summary>
        private static float mountainsClosePFX = 0.4f,
            mountainsClosePFY = 0.2f,
            mountainsFarPFX = 0.2f,
            mountainsFarPFY = 0.11f;

        private static float snowingFarPFX = 0.8f,
            snowingFarPFY = 0.8f;

        /// <summary>
        /// Shared by both Stage 3 lava grids, the one tagged for the normal world and the one
        /// tagged for the underworld.
        /// </summary>
        private static float BGLavaPFX = 0.8f,
            BGLavaPFY = 0.8f;

        /// <summary>
        /// Underworld cloud factors for Stage 3. The X values 0.4, 0.21 and 0.15 are close to the
        /// normal-world set but not equal to it, and the Y factors again hold the default 0.
        /// </summary>
        private static float uCloudsClosePFX = 0.4f,
            uCloudsMidPFX = 0.21f,
            uCloudsFarPFX = 0.15f,
            uCloudsClosePFY,
            uCloudsMidPFY,
            uCloudsFarPFY;

        /// <summary>
        /// Underworld mountain factors for Stage 3, numerically equal to the normal-world mountain
        /// set.
        /// </summary>
        private static float uMountainsClosePFX = 0.4f,
            uMountainsClosePFY = 0.2f,
            uMountainsFarPFX = 0.2f,
            uMountainsFarPFY = 0.11f;

        /// <summary>
        /// Diorama factors: A 1, B 0.95, C 0.75, D 0.55, BG 0.8, Heart 0.35. Stage 4 uses BG, B, C,
        /// D and Heart for its layers. The Stage 5 helpers use A, C, D and Heart. The stg4Scroll
        /// pair is the factor of the Stage 4 looping tiles.
        /// </summary>
        private static float dioramaAPFX = 1f,
            dioramaAPFY = 1f,
            dioramaBPFX = 0.95f,
            dioramaBPFY = 0.95f,
            dioramaCPFX = 0.75f,
            dioramaCPFY = 0.75f,
            dioramaDPFX = 0.55f,
            dioramaDPFY = 0.55f,
            dioramaBGPFX = 0.8f,
            dioramaBGPFY = 0.8f,
            dioramaHeartPFX = 0.35f,
            dioramaHeartPFY = 0.35f,
            stg4ScrollPFX = 0.8f,
            stg4ScrollPFY = 0.8f;

        /// <summary>
        /// Appends the Stage 1 layers in this order: sky, castle, tiled rows of smoke and three
        /// bush depths, four underworld layers, then the exploding house and meteor entries. Unlike
        /// every other loader here, it also gives each object NormalGravityInTheFuture.
        /// </summary>
        public static void LoadParallaxForStage1(tk2dCamera cam, List<StageObject> objectList)
        {
            // Default mode: normal-world layers are tagged true and anchored on the upper-world
            // camera Y, and underworld layers are tagged false on the lower-world Y.
            bool normalWorld = true,
                underWorld = false;
            // These anchors do not yet include the half-screen subtraction. Each position below
            // subtracts nativeResolutionHeight / 2 itself.
            float yNormWorld = MainGameScript2.initCameraYUpperWorld,
                yUnderWorld = MainGameScript2.initCameraYLowerWorld;

            // Copied unchanged into every Stage 1 object, normal world and underworld alike, so
            // all of them share one gravity flag.
            bool normalGravity = true;

            // New game plus swaps the two tags and the two anchors and flips the gravity flag. The
            // lower-world anchor already has half the native height subtracted here, and the later
            // subtraction removes the other half. The normal world therefore starts a full native
            // height below initCameraYLowerWorld, while the underworld sits half a height below
            // the upper-world Y.
            if (MainGameScript2.newGamePlusActive)
            {
                underWorld = true;
                normalWorld = false;
                //Normal world is the one at bottom
                yNormWorld = MainGameScript2.initCameraYLowerWorld - cam.nativeResolutionHeight / 2;
                yUnderWorld = MainGameScript2.initCameraYUpperWorld;

                normalGravity = false;
            }


            // A single Vector2 is reused for every object. Vector2 is a struct, so each
            // constructor call receives the current value, and later edits to parPosition do not
            // reach objects already built.
            Vector2 parPosition = new Vector2();

            // Anchor used by most layers: X is half the native width left of initCameraX, and Y is
            // half the native height below the world anchor.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2; ;

            // The sky gets factor 0 on both axes, the value every single full-screen backdrop in
            // this class receives.
            StageObject stg1Sky = new StageObject(parPosition, StageObject.ObjectType.skyStg1);
            stg1Sky.ParallaxXFactor = 0;
            stg1Sky.ParallaxYFactor = 0;
            stg1Sky.ParallaxInNormalWorld = normalWorld;
            // Like the tag on the line before, this flag is set on every Stage 1 object before it
            // is added.
            stg1Sky.NormalGravityInTheFuture = normalGravity;
            objectList.Add(stg1Sky);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2; ;

            StageObject stg1Castle = new StageObject(parPosition, StageObject.ObjectType.castle);
            stg1Castle.ParallaxXFactor = castlePFX;
            stg1Castle.ParallaxYFactor = castlePFY;
            stg1Castle.ParallaxInNormalWorld = normalWorld;
            stg1Castle.NormalGravityInTheFuture = normalGravity;
            objectList.Add(stg1Castle);

            // Smoke tiles start at a fixed X of -120, not at the camera-based anchor, and repeat
            // every 600 units. Five tiles land at -120, 480, 1080, 1680 and 2280.
            float stg1SmokeScroll = 600;
            for (int i = 5, j = 0; j < i; j++)
            {
                parPosition.x = -120 + j * stg1SmokeScroll;
                parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2;
                StageObject stg1Smoke = new StageObject(parPosition, StageObject.ObjectType.smokeParallax);
                stg1Smoke.ParallaxXFactor = smokePFX;
                stg1Smoke.ParallaxYFactor = smokePFY;
                stg1Smoke.ParallaxInNormalWorld = normalWorld;
                stg1Smoke.NormalGravityInTheFuture = normalGravity;
                objectList.Add(stg1Smoke);
            }

            // The three bush rows share the camera-based start and 600-unit spacing, but the tile
            // count grows with the factor. Five far tiles span 3000 units, seven mid tiles 4200
            // and nine close tiles 5400.
            float stg1BushesFarScroll = 600;
            for (int i = 5, j = 0; j < i; j++)
            {
                // Tile j is j × 600 to the right of the anchor X, so the fifth far tile starts
                // 2400 units right.
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + j * stg1BushesFarScroll;
                parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2;
                StageObject stg1BushesFar = new StageObject(parPosition, StageObject.ObjectType.bushesFar);
                stg1BushesFar.ParallaxXFactor = bushesFarPFX;
                stg1BushesFar.ParallaxYFactor = bushesFarPFY;
                stg1BushesFar.ParallaxInNormalWorld = normalWorld;
                stg1BushesFar.NormalGravityInTheFuture = normalGravity;
                objectList.Add(stg1BushesFar);
            }

            float stg1BushesMidScroll = 600;
            // Seven tiles at factor 0.8. The last one starts 3600 units right of the anchor X.
            for (int i = 7, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + j * stg1BushesMidScroll;
                parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2;
                StageObject stg1BushesMid = new StageObject(parPosition, StageObject.ObjectType.bushesMedium);
                stg1BushesMid.ParallaxXFactor = bushesMidPFX;
                stg1BushesMid.ParallaxYFactor = bushesMidPFY;
                stg1BushesMid.ParallaxInNormalWorld = normalWorld;
                stg1BushesMid.NormalGravityInTheFuture = normalGravity;
                objectList.Add(stg1BushesMid);
            }

            float stg1BushesCloseScroll = 600;
            // Nine tiles at factor 0.9, the widest Stage 1 row, ending with a tile 4800 units
            // right of the anchor X.
            for (int i = 9, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + j * stg1BushesCloseScroll;
                parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2;
                StageObject stg1BushesClose = new StageObject(parPosition, StageObject.ObjectType.bushesClose);
                stg1BushesClose.ParallaxXFactor = bushesClosePFX;
                stg1BushesClose.ParallaxYFactor = bushesClosePFX;
                stg1BushesClose.ParallaxInNormalWorld = normalWorld;
                stg1BushesClose.NormalGravityInTheFuture = normalGravity;
                objectList.Add(stg1BushesClose);
            }

            //UnderWorld

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            // Underworld layers use yUnderWorld. Each is a single object at the anchor, with its
            // factor written inline rather than taken from a field.
            parPosition.y = yUnderWorld - cam.nativeResolutionHeight / 2;

            StageObject uStg1Mountains = new StageObject(parPosition, StageObject.ObjectType.underworldRocks);
            // Rocks 0.9, Treentacles mid 0.75 and far 0.6, sky 0: like the normal-world set, the
            // values fall toward the sky.
            uStg1Mountains.ParallaxXFactor = 0.9f;
            uStg1Mountains.ParallaxYFactor = 0.9f;
            // Underworld objects take the underWorld tag, which is always the opposite of
            // normalWorld: false in normal play, true in new game plus.
            uStg1Mountains.ParallaxInNormalWorld = underWorld;
            uStg1Mountains.NormalGravityInTheFuture = normalGravity;
            objectList.Add(uStg1Mountains);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yUnderWorld - cam.nativeResolutionHeight / 2;

            StageObject uStg1TreentaclesMid = new StageObject(parPosition, StageObject.ObjectType.underworldTreentaclesMid);
            uStg1TreentaclesMid.ParallaxXFactor = 0.75f;
            uStg1TreentaclesMid.ParallaxYFactor = 0.75f;
            uStg1TreentaclesMid.ParallaxInNormalWorld = underWorld;
            uStg1TreentaclesMid.NormalGravityInTheFuture = normalGravity;
            objectList.Add(uStg1TreentaclesMid);

            // Every underworld layer is placed at exactly the same point. Only the object type and
            // the factor tell them apart.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yUnderWorld - cam.nativeResolutionHeight / 2;

            StageObject uStg1TreentaclesFar = new StageObject(parPosition, StageObject.ObjectType.underworldTreentaclesFar);
            uStg1TreentaclesFar.ParallaxXFactor = 0.6f;
            uStg1TreentaclesFar.ParallaxYFactor = 0.6f;
            uStg1TreentaclesFar.ParallaxInNormalWorld = underWorld;
            uStg1TreentaclesFar.NormalGravityInTheFuture = normalGravity;
            objectList.Add(uStg1TreentaclesFar);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yUnderWorld - cam.nativeResolutionHeight / 2;

            StageObject uStg1SkyPlanets = new StageObject(parPosition, StageObject.ObjectType.underworldSky);
            uStg1SkyPlanets.ParallaxXFactor = 0;
            uStg1SkyPlanets.ParallaxYFactor = 0;
            uStg1SkyPlanets.ParallaxInNormalWorld = underWorld;
            uStg1SkyPlanets.NormalGravityInTheFuture = normalGravity;
            objectList.Add(uStg1SkyPlanets);

            // The exploding house and meteor are built at (-1, -1), and no factors are set here,
            // so they carry whatever StageObject sets by default. This loader supplies only their
            // world tag and gravity flag.
            StageObject stg1HouseExplo = new StageObject(new Vector2(-1, -1), StageObject.ObjectType.explodingHouse);
            stg1HouseExplo.ParallaxInNormalWorld = normalWorld;
            stg1HouseExplo.NormalGravityInTheFuture = normalGravity;
            objectList.Add(stg1HouseExplo);

            // The meteor is the last object added. It gets the normal-world tag and the same
            // gravity flag as the house.
            StageObject stg1Meteor = new StageObject(new Vector2(-1, -1), StageObject.ObjectType.meteor);
            stg1Meteor.ParallaxInNormalWorld = normalWorld;
            stg1Meteor.NormalGravityInTheFuture = normalGravity;
            objectList.Add(stg1Meteor);
        }

        /// <summary>
        /// Appends Stage 2's layers: a fixed sky, four depths of tree and bush scrolls at factors
        /// 0.2 to 0.8, a moon and an eclipse layer, then an underworld copy of the same structure
        /// with underworld object types. Rows are repeated by extra objects offset by 4096 or 8192
        /// units, not by loops or wrap settings. No object here gets NormalGravityInTheFuture.
        /// </summary>
        public static void LoadParallaxForStage2(tk2dCamera cam, List<StageObject> objectList)
        {
            bool normalWorld = true,
                underWorld = false;
            // Five anchors, each already including its vertical offset. In normal play the
            // normal-world scrolls, their sky and the moon share the upper-world anchor, the
            // underworld sky uses the lower world, and the underworld scrolls sit STAGE2HEIGHT
            // (640) below initCameraYHalfWorld.
            float yNormWorld = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2,
                yNormWorldUnderworld = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2,
                yUnderWorld = MainGameScript2.initCameraYLowerWorld - cam.nativeResolutionHeight / 2,
                yHalfWorld = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2,
                yHalfWorldUnderworld = MainGameScript2.initCameraYHalfWorld - STAGE2HEIGHT;

            // New game plus swaps roles. The normal-world scrolls move to the half world minus 640
            // and the moon to 400 above that. The normal sky moves to the lower world, and both
            // underworld anchors move to the upper world.
            if (MainGameScript2.newGamePlusActive)
            {
                underWorld = true;
                normalWorld = false;

                yNormWorld = MainGameScript2.initCameraYHalfWorld - STAGE2HEIGHT;
                yHalfWorld = yNormWorld + 400;
                yNormWorldUnderworld = MainGameScript2.initCameraYLowerWorld - cam.nativeResolutionHeight / 2;
                yUnderWorld = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2;
                yHalfWorldUnderworld = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2;
            }

            Vector2 parPosition = new Vector2();

            // The normal sky uses yNormWorldUnderworld, not yNormWorld. In new game plus it
            // therefore follows the lower-world anchor while the scrolls follow the half-world
            // one.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorldUnderworld;

            StageObject stg2ScrollSky = new StageObject(parPosition, StageObject.ObjectType.scrollBackground);
            stg2ScrollSky.ParallaxXFactor = 0;
            stg2ScrollSky.ParallaxYFactor = 0;
            stg2ScrollSky.ParallaxInNormalWorld = normalWorld;
            // Stage 2 objects get only the world tag. No gravity flag or wrap settings are set
            // anywhere in this method.
            objectList.Add(stg2ScrollSky);

            //1st Scroll

            float stg2LayerFix = 0.2f;
            // stg2LayerFix is reassigned before each depth group (0.2, 0.4, 0.6, 0.8) and written
            // into both factors of every object in that group, so all objects of one depth share
            // one factor.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollTreeTrunk = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTrunk2);
            stg2ScrollTreeTrunk.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTrunk.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTrunk.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollTreeTrunk);

            //2nd Scroll

            stg2LayerFix = 0.4f;
            // The second half-width subtraction puts this bush a full native width left of
            // initCameraX, half a width further left than the tree top beside it.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollBush = new StageObject(parPosition, StageObject.ObjectType.scrollBush2);
            stg2ScrollBush.ParallaxXFactor = stg2LayerFix;
            stg2ScrollBush.ParallaxYFactor = stg2LayerFix;
            stg2ScrollBush.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollBush);

            // The tree top of depth 0.4 starts at the normal anchor X.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollTreeTop = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTop2);
            stg2ScrollTreeTop.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTop.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTop.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollTreeTop);

            // A second copy of the tree top 4096 units to the right extends the row without any
            // looping settings.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + 4096;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollTreeTopTwo = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTop2);
            stg2ScrollTreeTopTwo.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTopTwo.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTopTwo.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollTreeTopTwo);

            //3rd Scroll

            stg2LayerFix = 0.6f;
            // The depth-0.6 trunk row has two copies, at offsets 0 and 4096.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollTreeTrunkTwo = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTrunk1);
            stg2ScrollTreeTrunkTwo.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTrunkTwo.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTrunkTwo.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollTreeTrunkTwo);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + 4096;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollTreeTrunkTwoTwo = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTrunk1);
            stg2ScrollTreeTrunkTwoTwo.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTrunkTwoTwo.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTrunkTwoTwo.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollTreeTrunkTwoTwo);

            // The nearest normal-world depth, factor 0.8, has three tree tops at offsets 0, 4096
            // and 8192. It also has two bushes, each half a native width left of the matching tree
            // top.
            stg2LayerFix = 0.8f;
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollTreeTopTwoOne = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTop1);
            stg2ScrollTreeTopTwoOne.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoOne.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoOne.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollTreeTopTwoOne);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + 4096;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollTreeTopTwoTwo = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTop1);
            stg2ScrollTreeTopTwoTwo.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoTwo.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoTwo.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollTreeTopTwoTwo);

            // A third copy at 8192 gives this row the most copies of any Stage 2 row.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + 4096 + 4096;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollTreeTopTwoTwoTwo = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTop1);
            stg2ScrollTreeTopTwoTwoTwo.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoTwoTwo.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoTwoTwo.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollTreeTopTwoTwoTwo);

            // The first factor-0.8 bush starts one full native width left of initCameraX.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollBushTwoOne = new StageObject(parPosition, StageObject.ObjectType.scrollBush1);
            stg2ScrollBushTwoOne.ParallaxXFactor = stg2LayerFix;
            stg2ScrollBushTwoOne.ParallaxYFactor = stg2LayerFix;
            stg2ScrollBushTwoOne.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollBushTwoOne);

            // The second bush is 4096 units right of the first and keeps the same extra half-width
            // shift.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + 4096 - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld;

            StageObject stg2ScrollBushTwoTwo = new StageObject(parPosition, StageObject.ObjectType.scrollBush1);
            stg2ScrollBushTwoTwo.ParallaxXFactor = stg2LayerFix;
            stg2ScrollBushTwoTwo.ParallaxYFactor = stg2LayerFix;
            stg2ScrollBushTwoTwo.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg2ScrollBushTwoTwo);

            //Moon and sky

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            // The moon and eclipse both sit on yHalfWorld with factor 0. In normal play that
            // equals the upper-world anchor. In new game plus it is 400 above the half-world
            // scroll anchor.
            parPosition.y = yHalfWorld;

            StageObject StageMoon = new StageObject(parPosition, StageObject.ObjectType.moon);
            StageMoon.ParallaxXFactor = 0;
            StageMoon.ParallaxYFactor = 0;
            StageMoon.ParallaxInNormalWorld = normalWorld;
            objectList.Add(StageMoon);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            // The eclipse layer shares the moon's exact position and tag.
            parPosition.y = yHalfWorld;

            StageObject StageMoonEclipse = new StageObject(parPosition, StageObject.ObjectType.skyEclipse);
            StageMoonEclipse.ParallaxXFactor = 0;
            StageMoonEclipse.ParallaxYFactor = 0;
            StageMoonEclipse.ParallaxInNormalWorld = normalWorld;
            objectList.Add(StageMoonEclipse);

            //UnderWorld

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            // Underworld sky on yUnderWorld with factor 0. Its underWorld tag is always the
            // opposite of the normal-world objects' tag.
            parPosition.y = yUnderWorld;

            StageObject stg2ScrollSkyUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollBackgroundUnderworld);
            stg2ScrollSkyUnderworld.ParallaxXFactor = 0;
            stg2ScrollSkyUnderworld.ParallaxYFactor = 0;
            stg2ScrollSkyUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollSkyUnderworld);

            //1st ScrollUnderworld

            stg2LayerFix = 0.2f;
            // Underworld scrolls repeat the normal-world factor order on yHalfWorldUnderworld.
            // Every first copy starts at the plain anchor X, so the bushes here get no extra
            // half-width shift.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollTreeTrunkUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTrunkUnderworld2);
            stg2ScrollTreeTrunkUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTrunkUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTrunkUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollTreeTrunkUnderworld);

            //2nd ScrollUnderworld

            stg2LayerFix = 0.4f;
            // Depth 0.4 has one bush and one tree top. Neither gets a 4096-unit copy here.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollBushUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollBushUnderworld2);
            stg2ScrollBushUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollBushUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollBushUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollBushUnderworld);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollTreeTopUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTopUnderworld2);
            stg2ScrollTreeTopUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTopUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTopUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollTreeTopUnderworld);

            //3rd Scroll

            stg2LayerFix = 0.6f;
            // Depth 0.6 trunks at offsets 0 and 4096, matching the normal-world trunk row.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollTreeTrunkTwoUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTrunkUnderworld1);
            stg2ScrollTreeTrunkTwoUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTrunkTwoUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTrunkTwoUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollTreeTrunkTwoUnderworld);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + 4096;
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollTreeTrunkTwoTwoUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTrunkUnderworld1);
            stg2ScrollTreeTrunkTwoTwoUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTrunkTwoTwoUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTrunkTwoTwoUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollTreeTrunkTwoTwoUnderworld);

            // Factor 0.8 is not reset before the next group, so the underworld bushes added after
            // these tree tops share it.
            stg2LayerFix = 0.8f;
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollTreeTopTwoOneUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTopUnderworld1);
            stg2ScrollTreeTopTwoOneUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoOneUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoOneUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollTreeTopTwoOneUnderworld);

            // Two underworld tree tops at offsets 0 and 4096. The normal-world row at this depth
            // has three.
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + 4096;
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollTreeTopTwoTwoUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollTreeTopUnderworld1);
            stg2ScrollTreeTopTwoTwoUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoTwoUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollTreeTopTwoTwoUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollTreeTopTwoTwoUnderworld);

            //4th Scroll

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            // Two underworld bushes at offsets 0 and 4096, both starting at the plain anchor X
            // rather than shifted left like their normal-world counterparts.
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollBushTwoOneUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollBushUnderworld1);
            stg2ScrollBushTwoOneUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollBushTwoOneUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollBushTwoOneUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollBushTwoOneUnderworld);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + 4096;
            parPosition.y = yHalfWorldUnderworld;

            StageObject stg2ScrollBushTwoTwoUnderworld = new StageObject(parPosition, StageObject.ObjectType.scrollBushUnderworld1);
            stg2ScrollBushTwoTwoUnderworld.ParallaxXFactor = stg2LayerFix;
            stg2ScrollBushTwoTwoUnderworld.ParallaxYFactor = stg2LayerFix;
            stg2ScrollBushTwoTwoUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stg2ScrollBushTwoTwoUnderworld);
        }

        /// <summary>
        /// Appends Stage 3's layers: a fixed sky, tiled far and close mountains, three cloud depths
        /// given MoveClouds and a CloudSpeed, the matching underworld set, and two 14 by 15 grids
        /// of lava tiles. The clouds and lava tiles carry wrap settings (element counts, cell size
        /// and loop flags); besides them, only Stage 4's scroll tiles set those.
        /// </summary>
        public static void LoadParallaxForStage3(tk2dCamera cam, List<StageObject> objectList)
        {
            bool normalWorld = true,
                underWorld = false;
            // Anchors already include the half-screen subtraction or the STAGE3HEIGHT offset. In
            // normal play the normal-world layers use the upper-world camera Y, and the underworld
            // layers sit 352 below initCameraYHalfWorld.
            float yNormWorld = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2,
                yNormWorldUnderworld = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2,
                yUnderWorld = MainGameScript2.initCameraYHalfWorld - STAGE3HEIGHT,
                yUnderWorldSky = MainGameScript2.initCameraYHalfWorld - STAGE3HEIGHT;

            // Cloud speeds are negative and grow from far to close: -10, -20, -30. The underworld
            // clouds reuse the same three values.
            float cloudsCloseSpeed = -30,
                cloudsMidSpeed = -20,
                cloudsFarSpeed = -10;

            // New game plus moves both normal-world anchors to the half world and both underworld
            // anchors to the upper world. The lava grids below do not read these anchors.
            if (MainGameScript2.newGamePlusActive)
            {
                underWorld = true;
                normalWorld = false;

                //Normal world is the one at bottom
                yNormWorld = MainGameScript2.initCameraYHalfWorld - STAGE3HEIGHT;
                yNormWorldUnderworld = MainGameScript2.initCameraYHalfWorld - STAGE3HEIGHT;

                yUnderWorld = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2;
                yUnderWorldSky = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2;
            }

            Vector2 parPosition = new Vector2();

            //Sky
            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            // The sky and aurora share the same anchor with factor 0.
            parPosition.y = yNormWorld;

            StageObject stageSkyBackground = new StageObject(parPosition, StageObject.ObjectType.skyBackgroundStg3);
            stageSkyBackground.ParallaxXFactor = 0;
            stageSkyBackground.ParallaxYFactor = 0;
            stageSkyBackground.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stageSkyBackground);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            parPosition.y = yNormWorld;

            StageObject stageAurora = new StageObject(parPosition, StageObject.ObjectType.auroraBoreal);
            stageAurora.ParallaxXFactor = 0;
            stageAurora.ParallaxYFactor = 0;
            stageAurora.ParallaxInNormalWorld = normalWorld;

            //Mountains far
            float scrollMountainsWidth = 600;
            // Five far mountain tiles 600 units apart from the usual anchor X, with factor 0.2 in
            // X and 0.11 in Y.
            for (int i = 5, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + j * scrollMountainsWidth;
                parPosition.y = yNormWorldUnderworld;
                StageObject stageMountainsFar = new StageObject(parPosition, StageObject.ObjectType.mountainsFar);
                stageMountainsFar.ParallaxXFactor = mountainsFarPFX;
                stageMountainsFar.ParallaxYFactor = mountainsFarPFY;
                stageMountainsFar.ParallaxInNormalWorld = normalWorld;
                objectList.Add(stageMountainsFar);
            }

            //Mountains close
            scrollMountainsWidth = 600;
            // Ten close tiles, twice the far count. They start one full native width left of
            // initCameraX, so the last one begins 5400 units right of that start.
            for (int i = 10, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth + j * scrollMountainsWidth;
                parPosition.y = yNormWorldUnderworld;
                StageObject stageMountainsClose = new StageObject(parPosition, StageObject.ObjectType.mountainsClose);
                stageMountainsClose.ParallaxXFactor = mountainsClosePFX;
                stageMountainsClose.ParallaxYFactor = mountainsClosePFY;
                stageMountainsClose.ParallaxInNormalWorld = normalWorld;
                objectList.Add(stageMountainsClose);
            }

            //Clouds far
            float scrollCloudsSpeed = 600;
            // Each cloud depth is two tiles 600 apart. ParallaxElementsInX 2 and ScrollWidth 600
            // on every tile equal that loop bound and spacing, and wrapping is on in X only. The
            // far clouds start a full native width left of initCameraX, the mid and close ones
            // half a width.
            for (int i = 2, j = 0; j < i; j++)
            {
                parPosition.y = yNormWorldUnderworld;
                // Only this cloud loop and the underworld clouds use the full-width start.
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth + j * scrollCloudsSpeed;
                StageObject stageCloudsFar = new StageObject(parPosition, StageObject.ObjectType.cloudsFar);
                stageCloudsFar.ParallaxXFactor = cloudsFarPFX;
                stageCloudsFar.ParallaxYFactor = cloudsFarPFY;
                stageCloudsFar.ParallaxInNormalWorld = normalWorld;
                stageCloudsFar.MoveClouds = true;
                stageCloudsFar.CloudSpeed = cloudsFarSpeed;
                stageCloudsFar.ParallaxElementsInX = 2;
                stageCloudsFar.ParallaxElementsInY = 1;
                stageCloudsFar.LoopParallaxInX = true;
                stageCloudsFar.LoopParallaxInY = false;
                stageCloudsFar.ScrollWidth = scrollCloudsSpeed;
                objectList.Add(stageCloudsFar);
            }
            //Clouds mid
            scrollCloudsSpeed = 600;
            // Mid clouds: X factor 0.2, speed -20. scrollCloudsSpeed holds the 600-unit tile
            // spacing and also goes into ScrollWidth.
            for (int i = 2, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + j * scrollCloudsSpeed;
                parPosition.y = yNormWorldUnderworld;
                StageObject stageCloudsMid = new StageObject(parPosition, StageObject.ObjectType.cloudsMid);
                stageCloudsMid.ParallaxXFactor = cloudsMidPFX;
                stageCloudsMid.ParallaxYFactor = cloudsMidPFY;
                stageCloudsMid.ParallaxInNormalWorld = normalWorld;
                stageCloudsMid.MoveClouds = true;
                stageCloudsMid.CloudSpeed = cloudsMidSpeed;
                stageCloudsMid.ParallaxElementsInX = 2;
                stageCloudsMid.ParallaxElementsInY = 1;
                stageCloudsMid.LoopParallaxInX = true;
                stageCloudsMid.LoopParallaxInY = false;
                stageCloudsMid.ScrollWidth = scrollCloudsSpeed;
                objectList.Add(stageCloudsMid);
            }
            //Clouds close
            scrollCloudsSpeed = 600;
            // Close clouds: X factor 0.4, speed -30, with the same two-tile horizontal wrap.
            for (int i = 2, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + j * scrollCloudsSpeed;
                parPosition.y = yNormWorldUnderworld;
                StageObject stageCloudsClose = new StageObject(parPosition, StageObject.ObjectType.cloudsClose);
                stageCloudsClose.ParallaxXFactor = cloudsClosePFX;
                stageCloudsClose.ParallaxYFactor = cloudsClosePFY;
                stageCloudsClose.ParallaxInNormalWorld = normalWorld;
                stageCloudsClose.MoveClouds = true;
                stageCloudsClose.CloudSpeed = cloudsCloseSpeed;
                stageCloudsClose.ParallaxElementsInX = 2;
                stageCloudsClose.ParallaxElementsInY = 1;
                stageCloudsClose.LoopParallaxInX = true;
                stageCloudsClose.LoopParallaxInY = false;
                stageCloudsClose.ScrollWidth = scrollCloudsSpeed;
                objectList.Add(stageCloudsClose);
            }

            //************************* UnderWorld *****************************
            //**********************************************************************

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            // yUnderWorldSky is set to the same value as yUnderWorld in both modes, so the
            // underworld sky and its layers share one anchor.
            parPosition.y = yUnderWorldSky;

            StageObject stageSkyBackgroundUnderworld = new StageObject(parPosition, StageObject.ObjectType.underworldBackgroundStg3);
            stageSkyBackgroundUnderworld.ParallaxXFactor = 0;
            stageSkyBackgroundUnderworld.ParallaxYFactor = 0;
            stageSkyBackgroundUnderworld.ParallaxInNormalWorld = underWorld;
            objectList.Add(stageSkyBackgroundUnderworld);

            //Mountains far
            scrollMountainsWidth = 600;
            // Underworld mountains keep the normal-world counts (five far, ten close), but both
            // rows start half a native width left of initCameraX.
            for (int i = 5, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + j * scrollMountainsWidth;
                parPosition.y = yUnderWorld;
                StageObject stageUnderworldMountainsFar = new StageObject(parPosition, StageObject.ObjectType.underworldMountainsFar);
                stageUnderworldMountainsFar.ParallaxXFactor = uMountainsFarPFX;
                stageUnderworldMountainsFar.ParallaxYFactor = uMountainsFarPFY;
                stageUnderworldMountainsFar.ParallaxInNormalWorld = underWorld;
                objectList.Add(stageUnderworldMountainsFar);
            }

            //Mountains close
            scrollMountainsWidth = 600;
            for (int i = 10, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + j * scrollMountainsWidth;
                parPosition.y = yUnderWorld;
                StageObject stageUnderworldMountainsClose = new StageObject(parPosition, StageObject.ObjectType.underworldMountainsClose);
                stageUnderworldMountainsClose.ParallaxXFactor = uMountainsClosePFX;
                stageUnderworldMountainsClose.ParallaxYFactor = uMountainsClosePFY;
                stageUnderworldMountainsClose.ParallaxInNormalWorld = underWorld;
                objectList.Add(stageUnderworldMountainsClose);
            }

            //Clouds far
            scrollCloudsSpeed = 600;
            // All three underworld cloud depths start a full native width left of initCameraX and
            // reuse the normal-world speeds, with their own uClouds factors.
            for (int i = 2, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth + j * scrollCloudsSpeed;
                parPosition.y = yUnderWorld;
                StageObject stageUnderworldCloudsFar = new StageObject(parPosition, StageObject.ObjectType.underworldCloudsFar);
                stageUnderworldCloudsFar.ParallaxXFactor = uCloudsFarPFX;
                stageUnderworldCloudsFar.ParallaxYFactor = uCloudsFarPFY;
                stageUnderworldCloudsFar.ParallaxInNormalWorld = underWorld;
                stageUnderworldCloudsFar.MoveClouds = true;
                stageUnderworldCloudsFar.CloudSpeed = cloudsFarSpeed;
                stageUnderworldCloudsFar.ParallaxElementsInX = 2;
                stageUnderworldCloudsFar.ParallaxElementsInY = 1;
                stageUnderworldCloudsFar.LoopParallaxInX = true;
                stageUnderworldCloudsFar.LoopParallaxInY = false;
                stageUnderworldCloudsFar.ScrollWidth = scrollCloudsSpeed;
                objectList.Add(stageUnderworldCloudsFar);
            }

            //Clouds mid
            scrollCloudsSpeed = 600;
            for (int i = 2, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth + j * scrollCloudsSpeed;
                parPosition.y = yUnderWorld;
                StageObject stageUnderworldCloudsMid = new StageObject(parPosition, StageObject.ObjectType.underworldCloudsMid);
                stageUnderworldCloudsMid.ParallaxXFactor = uCloudsMidPFX;
                stageUnderworldCloudsMid.ParallaxYFactor = uCloudsMidPFY;
                stageUnderworldCloudsMid.ParallaxInNormalWorld = underWorld;
                stageUnderworldCloudsMid.MoveClouds = true;
                stageUnderworldCloudsMid.CloudSpeed = cloudsMidSpeed;
                stageUnderworldCloudsMid.ParallaxElementsInX = 2;
                stageUnderworldCloudsMid.ParallaxElementsInY = 1;
                stageUnderworldCloudsMid.LoopParallaxInX = true;
                stageUnderworldCloudsMid.LoopParallaxInY = false;
                stageUnderworldCloudsMid.ScrollWidth = scrollCloudsSpeed;
                objectList.Add(stageUnderworldCloudsMid);
            }

            //Clouds close
            scrollCloudsSpeed = 600;
            for (int i = 2, j = 0; j < i; j++)
            {
                parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth + j * scrollCloudsSpeed;
                parPosition.y = yUnderWorld;
                StageObject stageUnderworldCloudsClose = new StageObject(parPosition, StageObject.ObjectType.underworldCloudsClose);
                stageUnderworldCloudsClose.ParallaxXFactor = uCloudsClosePFX;
                stageUnderworldCloudsClose.ParallaxYFactor = uCloudsClosePFY;
                stageUnderworldCloudsClose.ParallaxInNormalWorld = underWorld;
                stageUnderworldCloudsClose.MoveClouds = true;
                stageUnderworldCloudsClose.CloudSpeed = cloudsCloseSpeed;
                stageUnderworldCloudsClose.ParallaxElementsInX = 2;
                stageUnderworldCloudsClose.ParallaxElementsInY = 1;
                stageUnderworldCloudsClose.LoopParallaxInX = true;
                stageUnderworldCloudsClose.LoopParallaxInY = false;
                stageUnderworldCloudsClose.ScrollWidth = scrollCloudsSpeed;
                objectList.Add(stageUnderworldCloudsClose);
            }


            //Lava Back
            float scrollBGLavaScrollWith = 64;
            // Lava grid: 14 columns of 64 and 15 rows of 32 cover 896 by 480 units. Its origin is
            // a fixed X of 6500 minus half the native width and the upper-world camera Y minus
            // half the native height, so it ignores initCameraX and the new game plus anchors.
            float scrollBGLavaScrollHeight = 32;
            int ScrollLavaInX = 14,
                ScrollLavaInY = 15;
            for (int i = 0; i < ScrollLavaInX; i++)
            {
                for (int j = 0; j < ScrollLavaInY; j++)
                {
                    // Column i and row j give x = 6500 − w/2 + 64i and y = upperY − h/2 + 32j. The
                    // last tile (i 13, j 14) sits 832 right of and 448 above the first.
                    parPosition.x = 6500 - cam.nativeResolutionWidth / 2 + i * scrollBGLavaScrollWith;
                    parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + j * scrollBGLavaScrollHeight;

                    StageObject stageLavaBackground = new StageObject(parPosition, StageObject.ObjectType.lavaBackground);
                    stageLavaBackground.ParallaxXFactor = BGLavaPFX;
                    stageLavaBackground.ParallaxYFactor = BGLavaPFY;
                    stageLavaBackground.ParallaxInNormalWorld = normalWorld;
                    // Every tile records the full grid size and cell size, and looping is on for
                    // both axes.
                    stageLavaBackground.ParallaxElementsInX = ScrollLavaInX;
                    stageLavaBackground.ParallaxElementsInY = ScrollLavaInY;
                    stageLavaBackground.ScrollHeight = scrollBGLavaScrollHeight;
                    stageLavaBackground.ScrollWidth = scrollBGLavaScrollWith;
                    stageLavaBackground.LoopParallaxInX = true;
                    stageLavaBackground.LoopParallaxInY = true;
                    objectList.Add(stageLavaBackground);
                }
            }

            // The underworld lava grid repeats the normal grid at identical positions and factors.
            // Only the object type and the underWorld tag differ, so the two grids always carry
            // opposite ParallaxInNormalWorld tags.
            float scrollUBGLavaScrollWith = 64;
            float scrollUBGLavaScrollHeight = 32;
            int UScrollLavaInX = 14,
                UScrollLavaInY = 15;
            for (int i = 0; i < ScrollLavaInX; i++)
            {
                for (int j = 0; j < ScrollLavaInY; j++)
                {
                    parPosition.x = 6500 - cam.nativeResolutionWidth / 2 + i * scrollUBGLavaScrollWith;
                    parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + j * scrollUBGLavaScrollHeight;

                    StageObject stageLavaBackground = new StageObject(parPosition, StageObject.ObjectType.underworldLavaBackground);
                    stageLavaBackground.ParallaxXFactor = BGLavaPFX;
                    stageLavaBackground.ParallaxYFactor = BGLavaPFY;
                    stageLavaBackground.ParallaxInNormalWorld = underWorld;
                    stageLavaBackground.ParallaxElementsInX = UScrollLavaInX;
                    stageLavaBackground.ParallaxElementsInY = UScrollLavaInY;
                    stageLavaBackground.ScrollHeight = scrollUBGLavaScrollHeight;
                    stageLavaBackground.ScrollWidth = scrollUBGLavaScrollWith;
                    stageLavaBackground.LoopParallaxInX = true;
                    stageLavaBackground.LoopParallaxInY = true;
                    objectList.Add(stageLavaBackground);
                }
            }
        }

        /// <summary>
        /// Appends Stage 7's three objects: two layers at one position with factor 0.1, and a fixed
        /// background. Every object is tagged with normalWorld and placed from yNormWorld.
        /// </summary>
        public static void LoadParallaxForStage7(tk2dCamera cam, List<StageObject> objectList)
        {
            bool normalWorld = true,
                underWorld = false;
            float yNormWorld = MainGameScript2.initCameraYUpperWorld,
                yUnderWorld = MainGameScript2.initCameraYLowerWorld;

            bool normalGravity = true;

            // As in Stage 1, new game plus moves the normal-world anchor to the lower world minus
            // half the native height and sets the tag to false.
            if (MainGameScript2.newGamePlusActive)
            {
                underWorld = true;
                normalWorld = false;
                //Normal world is the one at bottom
                yNormWorld = MainGameScript2.initCameraYLowerWorld - cam.nativeResolutionHeight / 2;
                yUnderWorld = MainGameScript2.initCameraYUpperWorld;

                normalGravity = false;
            }

            Vector2 parPosition = new Vector2();



            //STATIONBUILD

            float factorSB = 0.1f;

            // X is a fixed world coordinate scaled by the layer factor, then shifted: 11616.64 ×
            // 0.1 = 1161.664, minus 369 plus 100 gives 892.664, independent of initCameraX. Y is
            // 200 below the usual half-screen anchor.
            parPosition.x = 11616.64f * factorSB - 369 + 100;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2 - 200;

            StageObject stageBlackSun = new StageObject(parPosition, StageObject.ObjectType.SBBlackSun);
            stageBlackSun.ParallaxXFactor = factorSB;
            stageBlackSun.ParallaxYFactor = factorSB;
            stageBlackSun.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stageBlackSun);


            // factorSB is set to 0.1 again, so the effect layer gets exactly the same position and
            // factors as the black sun.
            factorSB = 0.1f;

            parPosition.x = 11616.64f * factorSB - 369 + 100;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2 - 200;

            StageObject stageBlackSunEffect = new StageObject(parPosition, StageObject.ObjectType.SBBlackSunEffect);
            stageBlackSunEffect.ParallaxXFactor = factorSB;
            stageBlackSunEffect.ParallaxYFactor = factorSB;
            stageBlackSunEffect.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stageBlackSunEffect);

            parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2;
            // The background drops a full native height plus 100 below yNormWorld and has factor
            // 0.
            parPosition.y = yNormWorld - cam.nativeResolutionHeight - 100;

            StageObject stageSBBackground2 = new StageObject(parPosition, StageObject.ObjectType.SBBackground);
            stageSBBackground2.ParallaxXFactor = 0;
            stageSBBackground2.ParallaxYFactor = 0;
            stageSBBackground2.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stageSBBackground2);
        }

        /// <summary>
        /// Appends Stage 4's five diorama layers scaled around one anchor point, then two 2 by 2
        /// grids of looping scroll tiles, one for each world tag.
        /// </summary>
        public static void LoadParallaxForStage4(tk2dCamera cam, List<StageObject> objectList)
        {
            Vector2 parPosition = new Vector2();
            float dioramaPFX, dioramaPFY;

            //Diorama A -1.2 spacing
            float diorSitX = 4192;
            float diorSitY = 624;
            // dioramaXFix and dioramaYFix are the pivots of the scaling below. With factor f, a
            // layer's X satisfies x + 80 = (4192 + 80) × f.
            float dioramaXFix = 80;
            float dioramaYFix = 80;

            bool normalWorld = true,
                underWorld = false;
            float yNormWorld = MainGameScript2.initCameraYUpperWorld,
                yUnderWorld = MainGameScript2.initCameraYLowerWorld;

            bool normalGravity = true;

            // New game plus moves the anchor 384 below the upper-world camera Y, tags the layers
            // false, and negates dioramaYFix, which flips the sign of each layer's vertical
            // offset.
            if (MainGameScript2.newGamePlusActive)
            {
                underWorld = true;
                normalWorld = false;
                //Normal world is the one at bottom
                yNormWorld = MainGameScript2.initCameraYUpperWorld - 384;
                yUnderWorld = MainGameScript2.initCameraYUpperWorld;

                normalGravity = false;
                dioramaYFix = -dioramaYFix;
            }

            // The farthest backdrop uses factor 0.8. It is the only one of the five without the
            // vertical offset term.
            dioramaPFX = dioramaBGPFX;
            dioramaPFY = dioramaBGPFY;

            // X = (diorSitX + dioramaXFix) × f − dioramaXFix. At f 0.8 this is 4272 × 0.8 − 80 =
            // 3337.6. A factor of 1 would give exactly 4192, and lower factors pull the layer
            // toward −80.
            parPosition.x = (diorSitX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2;

            StageObject stg1ArteryFarthest = new StageObject(parPosition, StageObject.ObjectType.pBG);
            stg1ArteryFarthest.ParallaxXFactor = dioramaPFX;
            stg1ArteryFarthest.ParallaxYFactor = dioramaPFY;
            stg1ArteryFarthest.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg1ArteryFarthest);

            dioramaPFX = dioramaBPFX;
            dioramaPFY = dioramaBPFY;

            // At 0.95, X is 4272 × 0.95 − 80 = 3978.4. Y adds (f − 1) × dioramaYFix to the base:
            // −4 in normal play, +4 in new game plus.
            parPosition.x = (diorSitX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * dioramaYFix - dioramaYFix;

            StageObject stg1ArteryClose = new StageObject(parPosition, StageObject.ObjectType.pArteriesClose);
            stg1ArteryClose.ParallaxXFactor = dioramaPFX;
            stg1ArteryClose.ParallaxYFactor = dioramaPFY;
            stg1ArteryClose.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg1ArteryClose);

            dioramaPFX = dioramaCPFX;
            dioramaPFY = dioramaCPFY;

            // Factor 0.75 gives X 3124 and a Y offset of −20, or +20 with the negated pivot.
            parPosition.x = (diorSitX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * dioramaYFix - dioramaYFix;

            StageObject stg1ArteryMid = new StageObject(parPosition, StageObject.ObjectType.pArteriesMid);
            stg1ArteryMid.ParallaxXFactor = dioramaPFX;
            stg1ArteryMid.ParallaxYFactor = dioramaPFY;
            stg1ArteryMid.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg1ArteryMid);

            dioramaPFX = dioramaDPFX;
            dioramaPFY = dioramaDPFY;

            // Factor 0.55 gives X 2269.6 and a Y offset of −36.
            parPosition.x = (diorSitX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * dioramaYFix - dioramaYFix;

            StageObject stg1ArteryFar = new StageObject(parPosition, StageObject.ObjectType.pArteriesFar);
            stg1ArteryFar.ParallaxXFactor = dioramaPFX;
            stg1ArteryFar.ParallaxYFactor = dioramaPFY;
            stg1ArteryFar.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg1ArteryFar);

            dioramaPFX = dioramaHeartPFX;
            dioramaPFY = dioramaHeartPFY;

            // Heart layer at factor 0.35 gives X 1415.2 and a Y offset of −52, the largest of the
            // five.
            parPosition.x = (diorSitX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * dioramaYFix - dioramaYFix;

            StageObject stg1Heart = new StageObject(parPosition, StageObject.ObjectType.pHeart);
            stg1Heart.ParallaxXFactor = dioramaPFX;
            stg1Heart.ParallaxYFactor = dioramaPFY;
            stg1Heart.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg1Heart);

            //Scroll Stg4
            float dioramaScrollX = 496;
            // Scroll tiles of 496 by 336 units in a 2 by 2 grid from the usual anchor. Each tile
            // stores the grid and cell size and loops on both axes, matching the loop bounds.
            float dioramaScrollY = 336;
            int dioramaXTimes = 2;
            int dioramaYTimes = 2;

            for (int i = 0; i < dioramaXTimes; i++)
            {
                for (int j = 0; j < dioramaYTimes; j++)
                {
                    parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + i * dioramaScrollX;
                    parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2 + j * dioramaScrollY;
                    StageObject stageScrollStg4 = new StageObject(parPosition, StageObject.ObjectType.pScrollStg4);
                    stageScrollStg4.ParallaxXFactor = stg4ScrollPFX;
                    stageScrollStg4.ParallaxYFactor = stg4ScrollPFY;
                    // The tag is the literal true here and false in the second grid rather than
                    // normalWorld, so both grids are built in either mode. Both are placed from
                    // yNormWorld.
                    stageScrollStg4.ParallaxInNormalWorld = true;
                    stageScrollStg4.ParallaxElementsInX = dioramaXTimes;
                    stageScrollStg4.ParallaxElementsInY = dioramaYTimes;
                    stageScrollStg4.ScrollHeight = dioramaScrollY;
                    stageScrollStg4.ScrollWidth = dioramaScrollX;
                    stageScrollStg4.LoopParallaxInX = true;
                    stageScrollStg4.LoopParallaxInY = true;
                    objectList.Add(stageScrollStg4);
                }
            }

            // The second grid has identical positions and settings and is tagged false.
            for (int i = 0; i < dioramaXTimes; i++)
            {
                for (int j = 0; j < dioramaYTimes; j++)
                {
                    parPosition.x = MainGameScript2.initCameraX - cam.nativeResolutionWidth / 2 + i * dioramaScrollX;
                    parPosition.y = yNormWorld - cam.nativeResolutionHeight / 2 + j * dioramaScrollY;
                    StageObject stageScrollStg4 = new StageObject(parPosition, StageObject.ObjectType.pScrollStg4);
                    stageScrollStg4.ParallaxXFactor = stg4ScrollPFX;
                    stageScrollStg4.ParallaxYFactor = stg4ScrollPFY;
                    stageScrollStg4.ParallaxInNormalWorld = false;
                    stageScrollStg4.ParallaxElementsInX = dioramaXTimes;
                    stageScrollStg4.ParallaxElementsInY = dioramaYTimes;
                    stageScrollStg4.ScrollHeight = dioramaScrollY;
                    stageScrollStg4.ScrollWidth = dioramaScrollX;
                    stageScrollStg4.LoopParallaxInX = true;
                    stageScrollStg4.LoopParallaxInY = true;
                    objectList.Add(stageScrollStg4);
                }
            }
        }

        /// <summary>
        /// Appends Stage 5's room dioramas: twelve rooms of four layers each, 48 objects in either
        /// mode. Without new game plus, eight rooms go through CreateRoomDiorama tagged true and
        /// four through CreateRoomDioramaUnderWorld tagged false. With it, the counts swap.
        /// </summary>
        public static void LoadParallaxForStage5(tk2dCamera cam, List<StageObject> objectList)
        {
            Vector2 parPosition = new Vector2();
            float dioramaPFX, dioramaPFY;
            //Diorama A -1.2 spacing
            float diorSitX = 4192;
            float diorSitY = -50;
            float diorSitYAI = 624;
            // The X pivot of 32 reaches both helpers. The dioramaYFix of 80 passed along is
            // replaced inside each helper by 40 or 260.
            float dioramaXFix = 32;
            float dioramaYFix = 80;

            bool normalWorld = true;

            // Normal play: rows 1 to 5 sit at Y −32 with X 4144, 1504, 2944, 5344 and 6544. A
            // column at X 7744 stacks three rooms 448 apart, at −32, 416 and 864.
            if (!MainGameScript2.newGamePlusActive)
            {
                //ROW1
                diorSitX = 4144;
                diorSitY = -32;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW2
                diorSitX = 1504;
                diorSitY = -32;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);
                //ROW3
                diorSitX = 2944;
                diorSitY = -32;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW4
                diorSitX = 5344;
                diorSitY = -32;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW5
                diorSitX = 6544;
                diorSitY = -32;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW6

                diorSitX = 7744;
                diorSitY = -32;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = 7744;
                diorSitY = 416;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = 7744;
                diorSitY = 864;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //****UNDERWORLD

                normalWorld = false;
                // Underworld rooms continue the 7744 column downward in 448 steps (−256, −704,
                // −1152), plus one room at X −32, Y −1408, all tagged false.
                diorSitX = 7744;
                diorSitY = -256;

                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = 7744;
                diorSitY = -704;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = 7744;
                diorSitY = -1152;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = -32;
                diorSitY = -1408;

                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);
            }
            else
            {
                //UNderworld
                normalWorld = false;
                //ROW1
                diorSitX = 4144;
                // New game plus builds the same five rows at Y −256 and the 7744 column from −256
                // downward through the underworld helper, all tagged false.
                diorSitY = -256;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW2
                diorSitX = 1504;
                diorSitY = -256;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW3
                diorSitX = 2944;
                diorSitY = -256;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW4
                diorSitX = 5344;
                diorSitY = -256;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW5
                diorSitX = 6544;
                diorSitY = -256;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //ROW6
                diorSitX = 7744;
                diorSitY = -256;

                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = 7744;
                diorSitY = -704;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = 7744;
                diorSitY = -1152;
                CreateRoomDioramaUnderWorld(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                //** NORMAL WORLD

                normalWorld = true;
                // The normal-world rooms here are the 7744 column at −32, 416 and 864, plus one
                // room at X −32, Y 1120, tagged true.
                diorSitX = 7744;
                diorSitY = -32;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = 7744;
                diorSitY = 416;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = 7744;
                diorSitY = 864;
                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);

                diorSitX = -32;
                diorSitY = 1120;

                CreateRoomDiorama(cam, objectList, diorSitX, diorSitY, dioramaXFix, dioramaYFix, normalWorld);
            }
        }

        //Spacing 1.2, calculate includsion in world with the factor used
        private static void CreateRoomDiorama(tk2dCamera cam, List<StageObject> objectList,
            float dioramaSituationX, float dioramaSituationY, float dioramaXFix, float dioramaYFix,
            bool normalWorld)
        {
            // Adds one room as four layers at factors 1, 0.75, 0.55 and 0.35, all based on the
            // upper-world camera Y. The dioramaYFix argument is overwritten with 40, so every call
            // uses a Y pivot of 40 whatever the caller passes. The X pivot comes from the
            // argument.
            dioramaYFix = 40;

            // parPosition is filled field by field. Both fields are set before the first
            // constructor call, which C# requires before a local struct is used.
            Vector2 parPosition;
            float dioramaPFX, dioramaPFY;

            //Diorama A -1.2 spacing
            dioramaPFX = dioramaAPFX;
            dioramaPFY = dioramaAPFY;

            // At factor 1 both formulas reduce to the room coordinates, x = S and y = base + S, so
            // the close layer sits exactly at the room's position.
            parPosition.x = (dioramaSituationX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * (dioramaYFix + dioramaSituationY) - dioramaYFix;

            StageObject stg5DioramaClose = new StageObject(parPosition, StageObject.ObjectType.stg5Close);
            stg5DioramaClose.ParallaxXFactor = dioramaPFX;
            stg5DioramaClose.ParallaxYFactor = dioramaPFY;
            stg5DioramaClose.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg5DioramaClose);

            dioramaPFX = dioramaCPFX;
            dioramaPFY = dioramaCPFY;

            // Factor 0.75 for the room at X 4144, Y −32: x = 4176 × 0.75 − 32 = 3100, and y = base
            // + 0.75 × 8 − 40 = base − 34.
            parPosition.x = (dioramaSituationX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * (dioramaYFix + dioramaSituationY) - dioramaYFix;

            StageObject stg5DioramaMid = new StageObject(parPosition, StageObject.ObjectType.stg5Mid);
            stg5DioramaMid.ParallaxXFactor = dioramaPFX;
            stg5DioramaMid.ParallaxYFactor = dioramaPFY;
            stg5DioramaMid.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg5DioramaMid);

            dioramaPFX = dioramaDPFX;
            dioramaPFY = dioramaDPFY;

            // Factor 0.55 for the same room: x = 4176 × 0.55 − 32 = 2264.8, and y = base + 4.4 −
            // 40 = base − 35.6.
            parPosition.x = (dioramaSituationX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * (dioramaYFix + dioramaSituationY) - dioramaYFix;

            StageObject stg5DioramaFar = new StageObject(parPosition, StageObject.ObjectType.stg5Far);
            stg5DioramaFar.ParallaxXFactor = dioramaPFX;
            stg5DioramaFar.ParallaxYFactor = dioramaPFY;
            stg5DioramaFar.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg5DioramaFar);

            //Far Diorama stg4
            dioramaPFX = dioramaHeartPFX;
            dioramaPFY = dioramaHeartPFY;

            // Factor 0.35 for the same room: x = 4176 × 0.35 − 32 = 1429.6, and y = base + 2.8 −
            // 40 = base − 37.2.
            parPosition.x = (dioramaSituationX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * (dioramaYFix + dioramaSituationY) - dioramaYFix;

            StageObject stg5DioramaFarest = new StageObject(parPosition, StageObject.ObjectType.stg5Farthest);
            stg5DioramaFarest.ParallaxXFactor = dioramaPFX;
            stg5DioramaFarest.ParallaxYFactor = dioramaPFY;
            stg5DioramaFarest.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg5DioramaFarest);
        }

        private static void CreateRoomDioramaUnderWorld(tk2dCamera cam, List<StageObject> objectList,
            float dioramaSituationX, float dioramaSituationY, float dioramaXFix, float dioramaYFix,
            bool normalWorld)
        {
            // Same four layers and formulas as CreateRoomDiorama, but the Y pivot is forced to
            // 260. For a room at Y −256, 260 + S is only 4, so every layer lands near base − 256:
            // factor 0.75 gives base − 257 and 0.35 gives base − 258.6.
            dioramaYFix = 260;

            Vector2 parPosition;
            float dioramaPFX, dioramaPFY;

            //Diorama A -1.2 spacing
            dioramaPFX = dioramaAPFX;
            dioramaPFY = dioramaAPFY;

            parPosition.x = (dioramaSituationX + dioramaXFix) * dioramaPFX - dioramaXFix;
            // At factor 1 the pivot cancels, giving base + S exactly, such as base − 704 for the
            // room at Y −704.
            parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * (dioramaYFix + dioramaSituationY) - dioramaYFix;

            StageObject stg5DioramaClose = new StageObject(parPosition, StageObject.ObjectType.stg5Close);
            stg5DioramaClose.ParallaxXFactor = dioramaPFX;
            stg5DioramaClose.ParallaxYFactor = dioramaPFY;
            stg5DioramaClose.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg5DioramaClose);

            dioramaPFX = dioramaCPFX;
            dioramaPFY = dioramaCPFY;

            parPosition.x = (dioramaSituationX + dioramaXFix) * dioramaPFX - dioramaXFix;
            // Factor 0.75 with S = −704: 0.75 × (−444) − 260 = −593, so this layer sits 111 units
            // above the close layer.
            parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * (dioramaYFix + dioramaSituationY) - dioramaYFix;

            StageObject stg5DioramaMid = new StageObject(parPosition, StageObject.ObjectType.stg5Mid);
            stg5DioramaMid.ParallaxXFactor = dioramaPFX;
            stg5DioramaMid.ParallaxYFactor = dioramaPFY;
            stg5DioramaMid.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg5DioramaMid);

            dioramaPFX = dioramaDPFX;
            dioramaPFY = dioramaDPFY;

            parPosition.x = (dioramaSituationX + dioramaXFix) * dioramaPFX - dioramaXFix;
            // Factor 0.55 with S = −704: 0.55 × (−444) − 260 = −504.2.
            parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * (dioramaYFix + dioramaSituationY) - dioramaYFix;

            StageObject stg5DioramaFar = new StageObject(parPosition, StageObject.ObjectType.stg5Far);
            stg5DioramaFar.ParallaxXFactor = dioramaPFX;
            stg5DioramaFar.ParallaxYFactor = dioramaPFY;
            stg5DioramaFar.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg5DioramaFar);

            //Far Diorama stg4
            dioramaPFX = dioramaHeartPFX;
            dioramaPFY = dioramaHeartPFY;

            // Factor 0.35 with S = −704: 0.35 × (−444) − 260 = −415.4. X uses the same formula as
            // the normal helper, with the pivot of 32 passed in.
            parPosition.x = (dioramaSituationX + dioramaXFix) * dioramaPFX - dioramaXFix;
            parPosition.y = MainGameScript2.initCameraYUpperWorld - cam.nativeResolutionHeight / 2 + dioramaPFY * (dioramaYFix + dioramaSituationY) - dioramaYFix;

            StageObject stg5DioramaFarest = new StageObject(parPosition, StageObject.ObjectType.stg5Farthest);
            stg5DioramaFarest.ParallaxXFactor = dioramaPFX;
            stg5DioramaFarest.ParallaxYFactor = dioramaPFY;
            stg5DioramaFarest.ParallaxInNormalWorld = normalWorld;
            objectList.Add(stg5DioramaFarest);
        }
    }
}
