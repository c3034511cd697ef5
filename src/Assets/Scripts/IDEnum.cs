/*
 * Translates named object kinds into the tile numbers that stand for them in one stage's data, and
 * tests a tile number against a named kind. GenerateDictionaryStage replaces a single shared
 * static dictionary with the mapping for the stage it is given. GetTileID and CheckID then read
 * whatever mapping was built most recently. For that reason it must be called whenever the stage
 * changes and before any lookup. Until it is called the dictionary is empty, so CheckID answers
 * false and GetTileID throws. Within this class the enum's own numeric values act only as
 * dictionary keys and are never returned as tile numbers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Holds only static members, so every caller shares one current stage mapping rather than
    /// owning its own.
    /// </summary>
    public class IDEnum
    {
        /// <summary>
        /// Names without an explicit value take the previous value plus one, so shadow through
        /// middleBossRoom are 0 through 14.
        /// </summary>
        public enum ID
        {
            shadow,
            player,
            spikes1,
            smokeParallax,
            castle,
            bushesFar,
            bushesMedium,
            bushesClose,
            houseFireFar,
            houseFireClose,
            treeClose,
            treeFar,
            bossDoor,
            boss,
            middleBossRoom,
            /// <summary>
            /// From here on every member is numbered explicitly, so the jump to 48 and the
            /// out-of-order values (blockStage4 is 103 while blockStage3 is 130) do not affect the
            /// lookups below, which only need the keys to differ.
            /// </summary>
            block=48,
            blockStage2=94,
            blockStage3=130,
            blockStage4=103,
            endOfStage=104,
            checkpoint=105,
            chicken=106,
            rupee=107,
            oneUp=108,
            crow= 109,
            snake= 110,
            spider =111,
            climbingSpider= 112,
            changeBackgrounds = 113,
            snow = 114,
            snow2 = 115,
            ice = 116,
            ice2 = 117,
            ice3 = 118,
            ice4 = 119,
            snowWolf = 120,
            yeti = 121,
            fireHead = 122,
            littleCloud = 123,
            darkCloud = 124,
            fireGolem = 125,
            cameraBossUpLeft = 126,
            cameraBossDownRight = 127,
            TABreakableIce = 128,
            TABreakableRock = 129,
            /// <summary>
            /// This has the same underlying value as blockStage3 (130), so the two names are one
            /// and the same dictionary key. A stage can map only one of them, and adding both in
            /// the same branch would make Dictionary.Add throw.
            /// </summary>
            TALavaCenter =130,
            TALavaL = 131,
            TALavaR = 132,
            TALavaSparkles = 133,
            TAUWBreakableIce = 134,
            TAUWBreakableRock = 135,
            TAUWLavaCenter = 136,
            TAUWLavaL = 137,
            TAUWLavaR = 138,
            TAUWLavaSparkles = 139,
            TAUWWallA=140,
            TAUWWallB=141,
            TAUWWallC=142,
            TAWallA = 143,
            TAWallB = 144,
            TAWallC = 145,
            lavaStarts=146,
            lavaFinishes=147,
            slime=148,
            slimeNoJump=149,
            bat=150,
            zombieHard=151,
            zombieRun=152,
            zombieVomit=153,
            zombieFire=154,
            zombieScorched=155,
            dragonHead=156,
            eyeWall=157,
            bloodMonster=158,
            ghost=159,
            hellHorse=160,
            hellDarkHorse=161,
            switch1=162,
            switch2=163,
            switch3=164,
            switch4=165,
            switch1BlockA=166,
            switch1BlockB=167,
            switch1BlockC=168,
            switch2BlockA=169,
            switch2BlockB=170,
            switch2BlockC=171,
            switch3BlockA=172,
            switch3BlockB=173,
            switch3BlockC=174,
            switch4BlockA=175,
            switch4BlockB=176,
            switch4BlockC=177,
            TABreakableFire=178,
            TAUWBreakableFire=179,
            TABreakableIce2=180,
            TAUWBreakableIce2=181,
            TABreakableLightning=182,
            TAUWBreakableLightning=183,
            TAArtery3Ways =184,
            TAArtery4Ways=185,
            TAArteryCurve=186,
            TAArteryDiagonalA=187,
            TAArteryDiagonalB=188,
            TAArteryDiagonalC=189,
            TAArteryDiagonalD=190,
            TAArteryVerticalA=191,
            TAArteryVerticalB=192,
            TAArteryVerticalC=193,
            TAArteryVerticalEnd=194,
            stg4Item1=195,
            stg4Item2=196,
            stg4Item3=197,
            stg4Item4=198,
            bloodUp=199,
            bloodDown=200,
            fallingTile1=201,
            fallingTile2=202,
            slipperyTerrain=203,
            worm=204,
            turtle=205,
            darkDragon=206,
            midBossDoorPosition=207,
            midBoss=208,
            spikeShield=209,
            fireFly=210,
            swordShadow=211,
            spearShadow=212,
            invisible=213,
            jumper=214,
            mirrorPlayer=215,
            guillotineDoor=216,
            spikeTrap=217,
            torch=218,
            torchOn=219,
            youShallNotPass=220,
            castleDoor1=221,
            castleDoor2=222,
            castleDoor3=223,
            castleDoor4=224,
            castleDoor5=225,
            castleDoor6=226,
            castleDoor7=227,
            nesyks=228
        };

        /// <summary>
        /// Starts empty rather than null, so a CheckID call made before any stage is generated
        /// returns false instead of failing on a null reference.
        /// </summary>
        private static Dictionary<ID, int> stageDict = new Dictionary<ID, int>();
  
    
        /// <summary>
        /// Each recognised stage number (1, 2, 3, 4, 5, 7, 9, 10) assigns a newly built dictionary.
        /// Any other number, such as 0, 6 or 8, matches no branch and leaves the previous stage's
        /// mapping in place. The stage number is not stored, so later lookups cannot tell which
        /// stage they are reading. Because Dictionary.Add throws ArgumentException on a repeated
        /// key, each ID may appear at most once per branch.
        /// </summary>
        public static void GenerateDictionaryStage(int stageNumber)
        {
            if (stageNumber == 1)
            {
                // Building a new dictionary, instead of adding to the old one, discards every
                // entry from the previous stage, so IDs not listed here are absent while stage 1
                // is current.
                stageDict = new Dictionary<ID, int>();
                stageDict.Add(ID.shadow, 30);
                stageDict.Add(ID.player, 31);
                stageDict.Add(ID.spikes1, 156);
                stageDict.Add(ID.smokeParallax, 382);
                stageDict.Add(ID.castle, 414);
                stageDict.Add(ID.bushesFar, 350);
                stageDict.Add(ID.bushesMedium, 318);
                stageDict.Add(ID.bushesClose, 286);
                stageDict.Add(ID.houseFireFar, 190);
                stageDict.Add(ID.houseFireClose, 158);
                stageDict.Add(ID.treeClose, 222);
                stageDict.Add(ID.treeFar, 254);
                stageDict.Add(ID.bossDoor, 124);
                stageDict.Add(ID.boss, 122);
                stageDict.Add(ID.middleBossRoom, 123);
                stageDict.Add(ID.endOfStage, 95);
                stageDict.Add(ID.checkpoint, 255);
                stageDict.Add(ID.chicken, 159);
                stageDict.Add(ID.rupee, 191);
                stageDict.Add(ID.oneUp, 63);
                stageDict.Add(ID.jumper, 157);
                stageDict.Add(ID.spikeShield, 189);
                stageDict.Add(ID.swordShadow, 221);
                stageDict.Add(ID.spearShadow, 253);
                // The seven castle doors use consecutive tile numbers, 975 to 981. Stage 7 repeats
                // exactly the same seven values.
                stageDict.Add(ID.castleDoor1, 975);
                stageDict.Add(ID.castleDoor2, 976);
                stageDict.Add(ID.castleDoor3, 977);
                stageDict.Add(ID.castleDoor4, 978);
                stageDict.Add(ID.castleDoor5, 979);
                stageDict.Add(ID.castleDoor6, 980);
                stageDict.Add(ID.castleDoor7, 981);



            }
            else if (stageNumber == 2)
            {
                // Stage 2 maps no shadow, endOfStage or castle entries, so CheckID answers false
                // for them and GetTileID throws for them while this stage is current.
                stageDict = new Dictionary<ID, int>();
                stageDict.Add(ID.player, 296);
                 stageDict.Add(ID.bossDoor, 299);
                 stageDict.Add(ID.boss, 297);
                 stageDict.Add(ID.middleBossRoom, 298);
                 stageDict.Add(ID.checkpoint, 286);
                 stageDict.Add(ID.chicken, 232);
                 stageDict.Add(ID.rupee, 250);
                 stageDict.Add(ID.oneUp, 284);

                stageDict.Add(ID.crow, 318);
                stageDict.Add(ID.snake, 314);
                stageDict.Add(ID.spider, 315);
                stageDict.Add(ID.climbingSpider, 316);
                stageDict.Add(ID.changeBackgrounds, 323);
                stageDict.Add(ID.spikes1, 319);
            }

            else if (stageNumber == 3)
            {
                // The same kind can have a different number in each stage: player is 31 in stage
                // 1, 296 in stage 2 and 23 here.
                stageDict = new Dictionary<ID, int>();
                stageDict.Add(ID.player, 23);
                stageDict.Add(ID.bossDoor, 565);
                stageDict.Add(ID.boss, 563);
                stageDict.Add(ID.middleBossRoom, 564);
                stageDict.Add(ID.checkpoint, 191);
                stageDict.Add(ID.chicken, 119);
                stageDict.Add(ID.rupee, 143);
                stageDict.Add(ID.oneUp, 47);

                stageDict.Add(ID.snow, 97);
                stageDict.Add(ID.snow2, 313);
                stageDict.Add(ID.ice, 120);
                stageDict.Add(ID.ice2, 144);
                stageDict.Add(ID.ice3, 264);
                stageDict.Add(ID.ice4, 288);
                stageDict.Add(ID.snowWolf, 94);
                stageDict.Add(ID.yeti, 118);
                stageDict.Add(ID.fireHead, 22);
                stageDict.Add(ID.littleCloud, 46);
                stageDict.Add(ID.darkCloud, 166);
                stageDict.Add(ID.fireGolem, 70);
                stageDict.Add(ID.changeBackgrounds, 17);
                stageDict.Add(ID.cameraBossUpLeft, 566);
                stageDict.Add(ID.cameraBossDownRight, 567);
                stageDict.Add(ID.spikes1, 142);
                stageDict.Add(ID.TABreakableIce, 198);
                stageDict.Add(ID.TABreakableRock, 174);
                // Because TALavaCenter shares this key, a stage 3 lookup of either name finds this
                // entry. For example, GetTileID(3, ID.TALavaCenter) returns 187.
                stageDict.Add(ID.blockStage3, 187);
                stageDict.Add(ID.TALavaL, 210);
                stageDict.Add(ID.TALavaR, 212);
                stageDict.Add(ID.TAUWBreakableIce, 222);
                stageDict.Add(ID.TAUWBreakableRock, 246);
                stageDict.Add(ID.TAUWLavaCenter, 259);
                stageDict.Add(ID.TAUWLavaL, 234);
                stageDict.Add(ID.TAUWLavaR, 236);
                stageDict.Add(ID.TAUWWallA, 324);
                stageDict.Add(ID.TAUWWallB, 300);
                stageDict.Add(ID.TAUWWallC, 276);
                stageDict.Add(ID.TAWallA, 108);
                stageDict.Add(ID.TAWallB, 132);
                stageDict.Add(ID.TAWallC, 156);
                stageDict.Add(ID.lavaStarts, 41);
                stageDict.Add(ID.lavaFinishes, 65);
            }
            else if (stageNumber == 4)
            {
                // Stage 4 maps its four switches to 62 to 65 and their A blocks to 86 to 89. The B
                // and C blocks come in adjacent pairs: 113/114, 137/138, 161/162 and 185/186.
                stageDict = new Dictionary<ID, int>();
                stageDict.Add(ID.player, 23);
                stageDict.Add(ID.bossDoor, 530);
                stageDict.Add(ID.boss, 528);
                stageDict.Add(ID.middleBossRoom, 529);
                stageDict.Add(ID.checkpoint, 359);
                stageDict.Add(ID.chicken, 287);
                stageDict.Add(ID.rupee, 311);
                stageDict.Add(ID.oneUp, 22);
                stageDict.Add(ID.changeBackgrounds, 17);
                stageDict.Add(ID.cameraBossUpLeft, 531);
                stageDict.Add(ID.cameraBossDownRight, 532);

                stageDict.Add(ID.dragonHead, 206);
                stageDict.Add(ID.spikes1, 453);
                stageDict.Add(ID.slime, 472);
                stageDict.Add(ID.slimeNoJump, 477);
                stageDict.Add(ID.bat, 470);
                stageDict.Add(ID.zombieHard, 475);
                stageDict.Add(ID.zombieRun, 474);
                stageDict.Add(ID.zombieVomit, 476);
                stageDict.Add(ID.zombieFire, 455);
                stageDict.Add(ID.eyeWall, 479);
                stageDict.Add(ID.bloodMonster, 471);
                stageDict.Add(ID.ghost, 454);
                stageDict.Add(ID.hellHorse, 478);
                stageDict.Add(ID.switch1, 62);
                stageDict.Add(ID.switch2, 63);
                stageDict.Add(ID.switch3, 64);
                stageDict.Add(ID.switch4, 65);
                stageDict.Add(ID.switch1BlockA, 86);
                stageDict.Add(ID.switch1BlockB, 113);
                stageDict.Add(ID.switch1BlockC, 114);
                stageDict.Add(ID.switch2BlockA, 87);
                stageDict.Add(ID.switch2BlockB, 137);
                stageDict.Add(ID.switch2BlockC, 138);
                stageDict.Add(ID.switch3BlockA, 88);
                stageDict.Add(ID.switch3BlockB, 161);
                stageDict.Add(ID.switch3BlockC, 162);
                stageDict.Add(ID.switch4BlockA, 89);
                stageDict.Add(ID.switch4BlockB, 185);
                stageDict.Add(ID.switch4BlockC, 186);
                stageDict.Add(ID.TABreakableFire, 222);
                stageDict.Add(ID.TAUWBreakableFire, 225);
                stageDict.Add(ID.TABreakableIce2, 198);
                stageDict.Add(ID.TAUWBreakableIce2, 248);
                stageDict.Add(ID.TABreakableLightning, 174);
                stageDict.Add(ID.TAUWBreakableLightning, 224);
                stageDict.Add(ID.TAArtery3Ways, 202);
                stageDict.Add(ID.TAArtery4Ways, 178);
                stageDict.Add(ID.TAArteryCurve, 82);
                stageDict.Add(ID.TAArteryDiagonalA, 250); 
                stageDict.Add(ID.TAArteryDiagonalB, 251);
                stageDict.Add(ID.TAArteryDiagonalC, 274);
                stageDict.Add(ID.TAArteryDiagonalD, 275);
                stageDict.Add(ID.TAArteryVerticalA, 106);
                // TAArteryVerticalB and TAArteryVerticalC get no entry in this stage, so CheckID
                // returns false for them here.
                stageDict.Add(ID.TAArteryVerticalEnd, 130);
                stageDict.Add(ID.stg4Item1, 238);
                stageDict.Add(ID.stg4Item2, 262);
                stageDict.Add(ID.stg4Item3, 286);
                stageDict.Add(ID.stg4Item4, 310);
                stageDict.Add(ID.bloodUp, 294);
                stageDict.Add(ID.bloodDown, 463);
                stageDict.Add(ID.fallingTile1, 205);
                stageDict.Add(ID.fallingTile2, 229);
                

            }

            else if (stageNumber == 5)
            {
                // Stage 5 maps no endOfStage entry, so CheckID(5, ID.endOfStage, n) returns false
                // for every n.
                stageDict = new Dictionary<ID, int>();
                stageDict.Add(ID.player, 211);
                stageDict.Add(ID.bossDoor, 289);
                stageDict.Add(ID.boss, 287);
                stageDict.Add(ID.middleBossRoom, 288);
                stageDict.Add(ID.checkpoint, 293);
                stageDict.Add(ID.chicken, 212);
                stageDict.Add(ID.rupee, 239);
                stageDict.Add(ID.oneUp, 238);

                stageDict.Add(ID.shadow, 210);
                stageDict.Add(ID.littleCloud, 235);
                stageDict.Add(ID.spikes1, 217);
                stageDict.Add(ID.slipperyTerrain, 320);
                stageDict.Add(ID.worm, 260);
                stageDict.Add(ID.hellHorse, 234);
                stageDict.Add(ID.turtle, 208);
                stageDict.Add(ID.darkDragon, 233);
                stageDict.Add(ID.midBossDoorPosition, 374);
                stageDict.Add(ID.midBoss, 265);
                stageDict.Add(ID.spikeShield, 207);
                stageDict.Add(ID.fireFly, 262);
                stageDict.Add(ID.swordShadow, 314);
                stageDict.Add(ID.spearShadow, 315);
                stageDict.Add(ID.invisible, 261);
                stageDict.Add(ID.jumper, 206);
                stageDict.Add(ID.mirrorPlayer, 209);
                stageDict.Add(ID.guillotineDoor, 263);
                stageDict.Add(ID.spikeTrap, 264);
                stageDict.Add(ID.torch, 292);
                stageDict.Add(ID.torchOn, 347);
                stageDict.Add(ID.fallingTile1, 203);
                stageDict.Add(ID.fallingTile2, 230);
                stageDict.Add(ID.nesyks, 316);
                

            }

            else if( stageNumber==7)
            {
                // Stage 7 contains every stage 1 entry with identical numbers. It adds
                // youShallNotPass, the two boss camera markers, guillotineDoor, spikeTrap and
                // nesyks. A change to a shared entry in stage 1 is not picked up here unless it is
                // repeated.
                stageDict = new Dictionary<ID, int>();
                stageDict.Add(ID.shadow, 30);
                stageDict.Add(ID.player, 31);
                stageDict.Add(ID.spikes1, 156);
                stageDict.Add(ID.smokeParallax, 382);
                stageDict.Add(ID.castle, 414);
                stageDict.Add(ID.bushesFar, 350);
                stageDict.Add(ID.bushesMedium, 318);
                stageDict.Add(ID.bushesClose, 286);
                stageDict.Add(ID.houseFireFar, 190);
                stageDict.Add(ID.houseFireClose, 158);
                stageDict.Add(ID.treeClose, 222);
                stageDict.Add(ID.treeFar, 254);
                stageDict.Add(ID.bossDoor, 124);
                stageDict.Add(ID.boss, 122);
                stageDict.Add(ID.middleBossRoom, 123);
                stageDict.Add(ID.endOfStage, 95);
                stageDict.Add(ID.checkpoint, 255);
                stageDict.Add(ID.chicken, 159);
                stageDict.Add(ID.rupee, 191);
                stageDict.Add(ID.oneUp, 63);
                stageDict.Add(ID.youShallNotPass, 223);
                stageDict.Add(ID.jumper, 157);
                stageDict.Add(ID.spikeShield, 189);
                stageDict.Add(ID.swordShadow, 221);
                stageDict.Add(ID.spearShadow, 253);
                // Here cameraBossUpLeft (125) has the lower number and cameraBossDownRight (126)
                // the higher, matching the order used in stages 3 and 4, where each stage has its
                // own pair.
                stageDict.Add(ID.cameraBossDownRight, 126);
                stageDict.Add(ID.cameraBossUpLeft, 125);
                stageDict.Add(ID.guillotineDoor, 93);
                stageDict.Add(ID.spikeTrap, 94);
                stageDict.Add(ID.nesyks, 285);
                stageDict.Add(ID.castleDoor1, 975);
                stageDict.Add(ID.castleDoor2, 976);
                stageDict.Add(ID.castleDoor3, 977);
                stageDict.Add(ID.castleDoor4, 978);
                stageDict.Add(ID.castleDoor5, 979);
                stageDict.Add(ID.castleDoor6, 980);
                stageDict.Add(ID.castleDoor7, 981);

            }

            else if( stageNumber==9)
            {
                // Only two kinds are mapped for stage 9. Lookups for player, checkpoint and every
                // other ID find nothing: CheckID answers false and GetTileID throws.
                stageDict =new Dictionary<ID, int>();
                stageDict.Add(ID.endOfStage, 975);
                stageDict.Add(ID.rupee, 974);

            }

            //TEST STAGE
            else if( stageNumber==10)
            {
                // The numbers run from 960 to 1017 with 986 to 991, 996 and 1006 left unused, plus
                // torch at 953. No two IDs share a number, so a tile matches at most one of the
                // IDs mapped here.
                stageDict =new Dictionary<ID, int>();
                stageDict.Add(ID.player, 960);
                
                stageDict.Add(ID.oneUp, 961);
                stageDict.Add(ID.endOfStage, 962);
                stageDict.Add(ID.chicken, 963);
                stageDict.Add(ID.rupee, 964);
                stageDict.Add(ID.checkpoint, 965);
                stageDict.Add(ID.slipperyTerrain, 966);
                stageDict.Add(ID.torchOn, 967);
                stageDict.Add(ID.jumper, 968);
                stageDict.Add(ID.spikeShield, 969);
                stageDict.Add(ID.turtle, 970);
                stageDict.Add(ID.mirrorPlayer, 971);
                stageDict.Add(ID.darkDragon, 972);
                stageDict.Add(ID.hellDarkHorse, 973);

                //Enemies & interactibles
                stageDict.Add(ID.darkCloud, 974);
  
                stageDict.Add(ID.worm, 975);
                stageDict.Add(ID.invisible, 976);
                stageDict.Add(ID.fireFly, 977);
                stageDict.Add(ID.swordShadow, 978);
                stageDict.Add(ID.spearShadow, 979);
                stageDict.Add(ID.nesyks, 980);
                stageDict.Add(ID.guillotineDoor, 981);
                stageDict.Add(ID.spikeTrap, 982);
                stageDict.Add(ID.spikes1, 983);
                stageDict.Add(ID.TABreakableLightning, 984);
                stageDict.Add(ID.fallingTile1, 985);

                // Several kinds from earlier stages are collected here under fresh numbers. For
                // example, snake is 314 in stage 2 but 993 in this stage.
                stageDict.Add(ID.shadow, 992);
                stageDict.Add(ID.snake, 993);
                stageDict.Add(ID.spider, 994);
                stageDict.Add(ID.climbingSpider, 995);
                stageDict.Add(ID.crow, 997);
                stageDict.Add(ID.fireHead, 998);
                stageDict.Add(ID.littleCloud, 999);
                stageDict.Add(ID.fireGolem, 1000);
                stageDict.Add(ID.snowWolf, 1001);
                stageDict.Add(ID.yeti, 1002);
                stageDict.Add(ID.bat, 1003);
                stageDict.Add(ID.bloodMonster, 1004);

                stageDict.Add(ID.slime, 1005);
                
                
                stageDict.Add(ID.zombieRun, 1007);
                stageDict.Add(ID.zombieHard, 1008);
                stageDict.Add(ID.zombieVomit, 1009);
                stageDict.Add(ID.slimeNoJump, 1010);
                stageDict.Add(ID.hellHorse, 1011);
                stageDict.Add(ID.eyeWall, 1012);
                stageDict.Add(ID.ghost, 1013);
                stageDict.Add(ID.zombieFire, 1014);


                stageDict.Add(ID.TABreakableIce, 1015);
                stageDict.Add(ID.TABreakableFire, 1016);
                stageDict.Add(ID.fallingTile2, 1017);

                // Listed last but numbered below every other entry. Insertion order has no effect
                // on lookups.
                stageDict.Add(ID.torch, 953);

            }
        }

        /// <summary>
        /// The stageNumber argument is not read. The result comes from the mapping built by the
        /// most recent GenerateDictionaryStage call, so asking for stage 4 while stage 3 is loaded
        /// still returns stage 3's number.
        /// </summary>
        public static int GetTileID(int
            stageNumber, ID checkingID)
        {
           // The indexer throws KeyNotFoundException when the ID is not mapped for the current
           // stage. For example, GetTileID(2, ID.shadow) throws after stage 2 has been generated.
           // Call CheckID first, or ask only for IDs the stage lists.
           return stageDict[checkingID];
        }

        /// <summary>
        /// Answers whether tileID is the number the current stage assigns to checkingID. Like
        /// GetTileID, it ignores stageNumber. For example, after generating stage 3, CheckID(3,
        /// ID.ice, 120) is true and CheckID(3, ID.ice, 144) is false. CheckID(3, ID.crow, 318) is
        /// also false, because crow has no stage 3 entry, even though 318 is crow's number in stage
        /// 2.
        /// </summary>
        public static bool CheckID(int stageNumber, ID checkingID,int tileID)
        {
            // Testing for the key first means an unmapped ID yields false instead of the exception
            // GetTileID would raise. This also covers the empty dictionary before any stage is
            // generated.
            if (!stageDict.ContainsKey(checkingID))
            {
                return false;
            }

            // Only exact equality counts. A tile number that belongs to a different ID in this
            // stage gives false.
            if (stageDict[checkingID] == tileID)
            {
                return true;
            }
            return false;
        }

    }

}
