/*
 * Holds one save slot's progress as a serializable snapshot of MainGameScript2's static game
 * state: score, lives, checkpoint position, stage, doors, switches, items, bosses, game modes and
 * achievement counters. The parameterless constructor reads all of those statics at the moment it
 * runs, so it has to be called after the game has updated them. SaveLoad.Save then puts the object
 * into its slot array and writes the whole array with BinaryFormatter. The bool constructor gives
 * a blank slot that reads nothing from the game, and the copy constructor duplicates another
 * snapshot field by field.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts {
    //make the boolean and integer variables savable with serializable
    [System.Serializable]
    public class SaveGame { 
    
        //Variables A 

        public int score; 

        public int continuesUsed;   
        public int actualNormalLifes;
        /// <summary>
        /// The initializer value of 3 only survives in objects built with the bool constructor; the
        /// other two constructors overwrite it.
        /// </summary>
        public int actualSuperLifes = 3;     

        /// <summary>
        /// Together with positionY, holds the x and y of MainGameScript2._checkpoint as they were
        /// when the snapshot was taken.
        /// </summary>
        public float positionX; 
        public float positionY;
        public int stageNumber;        

        public bool midBossKilled;    

        //Puertas y switches y Objetos de la pagoda.
        public bool door1;
        public bool door2;
        public bool door3;
        public bool door4;

        public bool switch1;
        public bool switch2;
        public bool switch3;
        public bool switch4;

        public bool item1;
        public bool item2;
        public bool item3;
        public bool item4;

        public bool heartObtained;
        public bool infinityLifes;
        public bool bananaObtained;        

        /// <summary>
        /// The 13-element array made by this initializer is kept only by the bool constructor; the
        /// other constructors replace it with another array reference.
        /// </summary>
        public bool[] NPCObtained = new bool[13];

        public float secondsInGame;
        //Variables Update > X

        public Dictionary<MainGameScript2.StageAndPosition, bool> cristalsObtained = new Dictionary<MainGameScript2.StageAndPosition, bool>();

        /// <summary>
        /// Keyed by MainGameScript2.StageAndPosition. SaveLoad's binder admits only this dictionary
        /// type, its key, its entry pair and its default comparer, so changing the key or value
        /// type here makes newly written files unloadable unless the binder's set is changed with
        /// it.
        /// </summary>
        public Dictionary<MainGameScript2.StageAndPosition, bool> chickenObtained = new Dictionary<MainGameScript2.StageAndPosition, bool>();

        public Dictionary<MainGameScript2.StageAndPosition, bool> enemiesKilled = new Dictionary<MainGameScript2.StageAndPosition, bool>();

        public bool normalBadukDead;

        public bool activateSuperBaduk;
        public bool superBadukDead;
        public bool priusDead;

        public bool firstTimeFinished;
        public bool letsSeeTheSecretEnding;
        public bool newGamePlusActive; 
        public bool bossRushActive;
        public bool challengeModeActive;

        /// <summary>
        /// Copied from MainGameScript2._finishTheGame, the same static that the SaveSettings
        /// constructor uses to raise gameCompleted.
        /// </summary>
        public int finishTheGame;

        //Achievement new counters
        public int enemiesAlreadyKilled;
        public int totalEnemiesUntilNow;        
        public int gemsAlreadyObtained;        

        public bool goddessChicken;
        public bool goddess1up; //Is not used because we only save the game with the goddessChicken to true, in fact it's useless and redundant.

        /// <summary>
        /// Assigns the arrays and dictionaries by reference, not by copy, so this object shares
        /// NPCObtained and the three dictionaries with MainGameScript2. Any later change the game
        /// makes to them shows up here too, until the object is serialized.
        /// </summary>
        public SaveGame () {
            this.actualSuperLifes = MainGameScript2._superLifesStatic;
            this.stageNumber = MainGameScript2._stageNumberStatic;
            this.positionX = MainGameScript2._checkpoint.x;
            this.positionY = MainGameScript2._checkpoint.y;

            this.score = MainGameScript2._score;

            this.continuesUsed = MainGameScript2.continuesUsed;
            // Lives come from normalLifesInCheckPoint, the same checkpoint state that the position
            // is read from.
            this.actualNormalLifes = MainGameScript2.normalLifesInCheckPoint;

            this.midBossKilled = MainGameScript2.midBossDead;

            this.door1 = MainGameScript2.door1;
            this.door2 = MainGameScript2.door2;
            this.door3 = MainGameScript2.door3;
            this.door4 = MainGameScript2.door4;

            this.switch1 = MainGameScript2.switch1;
            this.switch2 = MainGameScript2.switch2;
            this.switch3 = MainGameScript2.switch3;
            this.switch4 = MainGameScript2.switch4;

            this.item1 = MainGameScript2.item1;
            this.item2 = MainGameScript2.item2;
            this.item3 = MainGameScript2.item3;
            this.item4 = MainGameScript2.item4;

            this.heartObtained = MainGameScript2.heartObtained;
            this.infinityLifes = MainGameScript2.infinityLifes;
            this.bananaObtained = MainGameScript2.bananaObtained;

            this.NPCObtained = MainGameScript2.NPCObtained;

            this.secondsInGame = MainGameScript2.secondsInGame;

            this.cristalsObtained = MainGameScript2.cristalsObtained;

            this.chickenObtained = MainGameScript2.chickenObtained;

            this.enemiesKilled = MainGameScript2.enemiesKilled;

            this.normalBadukDead = MainGameScript2._normalBadukDead;

            this.activateSuperBaduk = MainGameScript2._activateSuperBaduk;
            this.superBadukDead = MainGameScript2._superBadukDead;
            this.priusDead = MainGameScript2._priusDead;

            this.firstTimeFinished = MainGameScript2.firstTimeFinished;
            this.letsSeeTheSecretEnding = MainGameScript2.letsSeeTheSecretEnding;
            this.newGamePlusActive = MainGameScript2.newGamePlusActive;
            this.bossRushActive = MainGameScript2.bossRushActive;
            this.challengeModeActive = MainGameScript2.challengeModeActive;

            this.finishTheGame = MainGameScript2._finishTheGame;

            this.enemiesAlreadyKilled = MainGameScript2._enemiesAlreadyKilled;
            this.totalEnemiesUntilNow = MainGameScript2._totalEnemiesUntilNow;
            this.gemsAlreadyObtained = MainGameScript2._gemsAlreadyObtained;

            this.goddessChicken = MainGameScript2._goddessChicken;
            this.goddess1up = MainGameScript2._goddess1up;
            //Don't save normalBadukHit 
        }

        /// <summary>
        /// The flag is never read. The constructor touches no statics, so every field keeps its
        /// default: zeros and false, actualSuperLifes 3, a new 13-slot NPC array and three empty
        /// dictionaries.
        /// </summary>
        public SaveGame(bool empty) {
        }

        /// <summary>
        /// The three dictionaries are rebuilt with new Dictionary(other...), so adding or removing
        /// entries on the copy leaves other untouched. NPCObtained, however, is still the same
        /// array as other's. A field added to the class must also be added here and to the snapshot
        /// constructor, or copies keep its default.
        /// </summary>
        public SaveGame(SaveGame other) {
            this.actualSuperLifes = other.actualSuperLifes;
            this.stageNumber = other.stageNumber;
            this.positionX = other.positionX;
            this.positionY = other.positionY;
            this.score = other.score;
            this.continuesUsed = other.continuesUsed;
            this.actualNormalLifes = other.actualNormalLifes;
            this.midBossKilled = other.midBossKilled;
            this.door1 = other.door1;
            this.door2 = other.door2;
            this.door3 = other.door3;
            this.door4 = other.door4;
            this.switch1 = other.switch1;
            this.switch2 = other.switch2;
            this.switch3 = other.switch3;
            this.switch4 = other.switch4;
            this.item1 = other.item1;
            this.item2 = other.item2;
            this.item3 = other.item3;
            this.item4 = other.item4;
            this.heartObtained = other.heartObtained;
            this.infinityLifes = other.infinityLifes;
            this.bananaObtained = other.bananaObtained;
            this.NPCObtained = other.NPCObtained;
            this.secondsInGame = other.secondsInGame;
            this.cristalsObtained = new Dictionary<MainGameScript2.StageAndPosition, bool>(other.cristalsObtained);
            this.chickenObtained = new Dictionary<MainGameScript2.StageAndPosition, bool>(other.chickenObtained);
            this.enemiesKilled = new Dictionary<MainGameScript2.StageAndPosition, bool>(other.enemiesKilled);
            this.normalBadukDead = other.normalBadukDead;
            this.activateSuperBaduk = other.activateSuperBaduk;
            this.superBadukDead = other.superBadukDead;
            this.priusDead = other.priusDead;
            this.firstTimeFinished = other.firstTimeFinished;
            this.letsSeeTheSecretEnding = other.letsSeeTheSecretEnding;
            this.newGamePlusActive = other.newGamePlusActive;
            this.bossRushActive = other.bossRushActive;
            this.challengeModeActive = other.challengeModeActive;
            this.finishTheGame = other.finishTheGame;
            this.enemiesAlreadyKilled = other.enemiesAlreadyKilled;
            this.totalEnemiesUntilNow = other.totalEnemiesUntilNow;
            this.gemsAlreadyObtained = other.gemsAlreadyObtained;
            this.goddessChicken = other.goddessChicken;
            this.goddess1up = other.goddess1up;
        }
    }
}
