/*
 * Holds the game's tuning in two static fields that other classes read directly: global parameters
 * (GameDb and Menu read their mission list) and a list of per-stage settings. Static initializers
 * build both the first time any code touches OGTuner, and Load builds them again the same way, so
 * a fresh load and a reload start from equal values. The stage list is positional: an entry's
 * index is its stage order, and GameScene, GameModel and StageChangeIE pick stages by that number,
 * not by any key carried in the entry.
 */
using System.Collections.Generic;

/// <summary>
/// The tuning that the maker's tuner would load: the global parameters and the hand-written stages
/// of the main run (orders 0 to 200). GameScene.Start appends 800 copies of orders 5 to 99 picked by
/// stageRandomList, which makes the 1000-stage run.
/// </summary>
public static class OGTuner
{
    /// <summary>
    /// Built before stageParam, since static field initializers run in text order; MainRunStages
    /// does not read it, so that order matters only to callers. GameDb's missionDataList
    /// initializer reads missionParamList here, so creating a GameDb first builds this tuning, and
    /// the mission count a save gets is the list's count minus one.
    /// </summary>
    public static GlobalParameters globalParam = new GlobalParameters();
    /// <summary>
    /// A list of mutable StageParameters objects, not a copy: whatever appends to it or edits an
    /// entry changes it for every later reader until Load replaces it. Its index is the stage
    /// order, so an entry's place in the list, not its contents, decides which stage it is.
    /// </summary>
    public static List<StageParameters> stageParam = MainRunStages();

    // GameScene.Start appends its copies each time it runs: a host that starts the scene again
    // loads the tuning anew first, as the maker's tuner would.
    public static void Load()
    {
        // Both fields get new objects, so any runtime change to the old GlobalParameters is lost.
        // A reference to the old list or parameters taken before this call still points at the old
        // objects and does not see the reload.
        globalParam = new GlobalParameters();
        // The new list holds only the hand-written stages, so the copies a previous
        // GameScene.Start appended are gone, and the next Start appends its copies to a list of
        // the expected length rather than to one already extended.
        stageParam = MainRunStages();
    }

    // Comments count stages from 1 (order + 1), as the screen and BossShowInStageNumList do. Each
    // mechanic starts at the stage whose intro card GameModel shows (orders 4, 10, 22, 61, 72, 78,
    // 87) and comes back later; bosses are bigger, faster and longer. Orders 7 and 89 get a fixed
    // start angle from StageChangeIE instead of a random multiple of 60 degrees, which could put
    // one of their evenly spaced static knives in the path of the first throw. Only evenly spaced
    // static knives (no angleList) carry coins.
    static List<StageParameters> MainRunStages()
    {
        // Inserting or removing an entry shifts the order of every later one, so the intro-card
        // orders, the fixed start angles of orders 7 and 89, BossShowInStageNumList and the order
        // range that GameScene copies would then fall on different stages; change entries in place
        // to avoid that. Rules the entries keep: in each stage with an angleList, the list begins
        // at 0 and holds one value per static knife (staticKnifeCount 5 gives five values, as in {
        // 0, 25, 25, 155, 25 }). Every extraKnife is set together with an extraKnifeTime, and
        // every shotLight stage pairs a showingTime of 0.6 or 0.8 with a hidingTime of -1.
        return new List<StageParameters>
        {
            // [1-4] first stages: steady speed, a few knives, coins on static knives
            new StageParameters { targetSize = 1f, rotateSpeedMin = 150f, rotateSpeedMax = 150f, knifeLeft = 5 },
            new StageParameters { targetSize = 1.1f, rotateSpeedMin = 150f, rotateSpeedMax = 150f, staticKnifeCount = 2, knifeLeft = 6 },
            new StageParameters { targetSize = 1.2f, rotateSpeedMin = 150f, rotateSpeedMax = 150f, knifeLeft = 5 },
            new StageParameters { targetSize = 1f, rotateSpeedMin = 150f, rotateSpeedMax = 150f, staticKnifeCount = 2, knifeLeft = 7 },
            // [5-10] periodic reverse and speed switch from stage 5 (intro card), the first boss at 9
            new StageParameters { targetSize = 1.3f, reverseTime = 3f, speedSwitchTime = 3f, rotateSpeedMin = 80f, rotateSpeedMax = 190f, knifeLeft = 6 }, // intro: reverse and speed switch
            new StageParameters { targetSize = 1.1f, reverseTime = 3.5f, speedSwitchTime = 2.5f, rotateSpeedMin = 80f, rotateSpeedMax = 190f, knifeLeft = 5 },
            new StageParameters { targetSize = 1.21f, reverseTime = 4f, rotateSpeedMin = 155f, rotateSpeedMax = 155f, staticKnifeCount = 1, knifeLeft = 6 },
            new StageParameters { targetSize = 1.41f, reverseTime = 2.5f, speedSwitchTime = 1.5f, rotateSpeedMin = 85f, rotateSpeedMax = 195f, staticKnifeCount = 2, knifeLeft = 5 }, // fixed start angle
            new StageParameters { targetSize = 1.5f, rotateSpeedMin = -95f, rotateSpeedMax = -240f, staticKnifeCount = 3, knifeLeft = 9 }, // boss
            new StageParameters { targetSize = 1.11f, speedSwitchTime = 2f, rotateSpeedMin = 85f, rotateSpeedMax = 195f, staticKnifeCount = 2, knifeLeft = 5 },
            // [11-22] speed change on every shot from stage 11 (intro card)
            new StageParameters { targetSize = 1.21f, shotSpeedChange = 1, rotateSpeedMin = 85f, rotateSpeedMax = 195f, knifeLeft = 7 }, // intro: shot speed change
            new StageParameters { targetSize = 1.01f, reverseTime = 2.5f, rotateSpeedMin = 155f, rotateSpeedMax = 155f, knifeLeft = 6 },
            new StageParameters { targetSize = 1.31f, rotateSpeedMin = -80f, rotateSpeedMax = -195f, staticKnifeCount = 1, knifeLeft = 5 },
            new StageParameters { targetSize = 1.5f, shotSpeedChange = 2, rotateSpeedMin = 105f, rotateSpeedMax = 240f, staticKnifeCount = 2, knifeLeft = 9 }, // boss
            new StageParameters { targetSize = 1.21f, shotSpeedChange = 1, rotateSpeedMin = 85f, rotateSpeedMax = 195f, knifeLeft = 5 },
            new StageParameters { targetSize = 1.41f, rotateSpeedMin = 80f, rotateSpeedMax = 195f, staticKnifeCount = 2, knifeLeft = 6 },
            new StageParameters { targetSize = 1.02f, shotSpeedChange = 1, rotateSpeedMin = 85f, rotateSpeedMax = 195f, staticKnifeCount = 4, knifeLeft = 5 },
            new StageParameters { targetSize = 1.12f, shotSpeedChange = 2, rotateSpeedMin = 90f, rotateSpeedMax = 200f, knifeLeft = 7 },
            new StageParameters { targetSize = 1.22f, speedSwitchTime = 2f, rotateSpeedMin = 90f, rotateSpeedMax = 200f, staticKnifeCount = 1, knifeLeft = 6 },
            new StageParameters { targetSize = 1.5f, speedSwitchTime = 1.5f, rotateSpeedMin = 105f, rotateSpeedMax = 245f, staticKnifeCount = 2, knifeLeft = 8 }, // boss
            new StageParameters { targetSize = 1.32f, rotateSpeedMin = -80f, rotateSpeedMax = -200f, knifeLeft = 6 },
            new StageParameters { targetSize = 1.12f, shotSpeedChange = 2, rotateSpeedMin = 90f, rotateSpeedMax = 200f, staticKnifeCount = 2, knifeLeft = 5 },
            // [23-61] reverse on every shot from stage 23 (intro card); bosses at 30, 37, 44, 50, 60
            new StageParameters { targetSize = 1.22f, shotReverse = 1, rotateSpeedMin = 160f, rotateSpeedMax = 160f, knifeLeft = 7 }, // intro: shot reverse
            new StageParameters { targetSize = 1.42f, shotReverse = 1, rotateSpeedMin = 160f, rotateSpeedMax = 160f, knifeLeft = 6 },
            new StageParameters { targetSize = 1.02f, rotateSpeedMin = -80f, rotateSpeedMax = -200f, staticKnifeCount = 1, knifeLeft = 8 },
            new StageParameters { targetSize = 1.12f, shotReverse = 1, rotateSpeedMin = 160f, rotateSpeedMax = 160f, staticKnifeCount = 2, knifeLeft = 7 },
            new StageParameters { targetSize = 1.23f, shotSpeedChange = 1, rotateSpeedMin = 90f, rotateSpeedMax = 200f, knifeLeft = 6 },
            new StageParameters { targetSize = 1.03f, reverseTime = 2.5f, speedSwitchTime = 2.5f, rotateSpeedMin = 90f, rotateSpeedMax = 200f, staticKnifeCount = 2, knifeLeft = 7 },
            new StageParameters { targetSize = 1.33f, shotReverse = 2, rotateSpeedMin = 165f, rotateSpeedMax = 165f, staticKnifeCount = 4, knifeLeft = 6 },
            new StageParameters { targetSize = 1.5f, rotateSpeedMin = 100f, rotateSpeedMax = 250f, staticKnifeCount = 3, knifeLeft = 10 }, // boss
            new StageParameters { targetSize = 1.23f, rotateSpeedMin = -80f, rotateSpeedMax = -205f, staticKnifeCount = 1, knifeLeft = 6 },
            new StageParameters { targetSize = 1.43f, reverseTime = 2.5f, rotateSpeedMin = 165f, rotateSpeedMax = 165f, staticKnifeCount = 2, knifeLeft = 8 },
            new StageParameters { targetSize = 1.03f, reverseTime = 3f, speedSwitchTime = 2.5f, rotateSpeedMin = 90f, rotateSpeedMax = 205f, knifeLeft = 7 },
            new StageParameters { targetSize = 1.13f, shotReverse = 1, rotateSpeedMin = 165f, rotateSpeedMax = 165f, staticKnifeCount = 2, knifeLeft = 6 },
            new StageParameters { targetSize = 1.23f, speedSwitchTime = 1.5f, rotateSpeedMin = 90f, rotateSpeedMax = 205f, staticKnifeCount = 4, knifeLeft = 7 },
            new StageParameters { targetSize = 1.03f, reverseTime = 2.5f, speedSwitchTime = 2.5f, rotateSpeedMin = 90f, rotateSpeedMax = 205f, knifeLeft = 6 },
            new StageParameters { targetSize = 1.5f, shotSpeedChange = 1, reverseTime = 3f, rotateSpeedMin = 110f, rotateSpeedMax = 250f, staticKnifeCount = 1, knifeLeft = 10 }, // boss
            new StageParameters { targetSize = 1.14f, rotateSpeedMin = 80f, rotateSpeedMax = 205f, staticKnifeCount = 2, knifeLeft = 6 },
            new StageParameters { targetSize = 1.24f, shotSpeedChange = 1, rotateSpeedMin = 90f, rotateSpeedMax = 205f, knifeLeft = 8 },
            new StageParameters { targetSize = 1.44f, shotReverse = 1, rotateSpeedMin = 170f, rotateSpeedMax = 170f, staticKnifeCount = 2, knifeLeft = 7 },
            new StageParameters { targetSize = 1.04f, reverseTime = 3f, rotateSpeedMin = 170f, rotateSpeedMax = 170f, staticKnifeCount = 4, knifeLeft = 6 },
            new StageParameters { targetSize = 1.14f, speedSwitchTime = 2.5f, rotateSpeedMin = 95f, rotateSpeedMax = 210f, knifeLeft = 7 },
            new StageParameters { targetSize = 1.24f, rotateSpeedMin = -85f, rotateSpeedMax = -210f, staticKnifeCount = 1, knifeLeft = 6 },
            new StageParameters { targetSize = 1.5f, shotSpeedChange = 2, reverseTime = 2.5f, speedSwitchTime = 1.5f, rotateSpeedMin = 115f, rotateSpeedMax = 255f, staticKnifeCount = 2, knifeLeft = 10 }, // boss
            new StageParameters { targetSize = 1.34f, rotateSpeedMin = -85f, rotateSpeedMax = -210f, knifeLeft = 7 },
            new StageParameters { targetSize = 1.15f, reverseTime = 3.5f, speedSwitchTime = 3.5f, rotateSpeedMin = 95f, rotateSpeedMax = 210f, staticKnifeCount = 2, knifeLeft = 9 },
            new StageParameters { targetSize = 1.25f, rotateSpeedMin = -85f, rotateSpeedMax = -210f, staticKnifeCount = 4, knifeLeft = 8 },
            new StageParameters { targetSize = 1.45f, shotSpeedChange = 2, rotateSpeedMin = 95f, rotateSpeedMax = 210f, knifeLeft = 7 },
            new StageParameters { targetSize = 1.05f, shotSpeedChange = 1, rotateSpeedMin = 95f, rotateSpeedMax = 210f, staticKnifeCount = 1, knifeLeft = 8 },
            new StageParameters { targetSize = 1.6f, rotateSpeedMin = 100f, rotateSpeedMax = 255f, staticKnifeCount = 2, knifeLeft = 10 }, // boss
            new StageParameters { targetSize = 1.25f, reverseTime = 4f, speedSwitchTime = 2.5f, rotateSpeedMin = 95f, rotateSpeedMax = 210f, knifeLeft = 8 },
            new StageParameters { targetSize = 1.05f, shotSpeedChange = 2, rotateSpeedMin = 95f, rotateSpeedMax = 220f, staticKnifeCount = 2, knifeLeft = 7 },
            new StageParameters { targetSize = 1.35f, reverseTime = 3f, speedSwitchTime = 1.5f, rotateSpeedMin = 95f, rotateSpeedMax = 220f, staticKnifeCount = 4, knifeLeft = 9 },
            new StageParameters { targetSize = 1.15f, reverseTime = 3.5f, speedSwitchTime = 2.5f, rotateSpeedMin = 95f, rotateSpeedMax = 220f, knifeLeft = 8 },
            new StageParameters { targetSize = 1.25f, rotateSpeedMin = 175f, rotateSpeedMax = 175f, staticKnifeCount = 1, knifeLeft = 7 },
            new StageParameters { targetSize = 1.45f, reverseTime = 2.5f, speedSwitchTime = 1.5f, rotateSpeedMin = 95f, rotateSpeedMax = 220f, staticKnifeCount = 2, knifeLeft = 8 },
            new StageParameters { targetSize = 1.06f, rotateSpeedMin = 175f, rotateSpeedMax = 175f, knifeLeft = 7 },
            new StageParameters { targetSize = 1.16f, rotateSpeedMin = -90f, rotateSpeedMax = 220f, staticKnifeCount = 2, knifeLeft = 8 },
            new StageParameters { targetSize = 1.26f, rotateSpeedMin = -90f, rotateSpeedMax = -220f, staticKnifeCount = 4, knifeLeft = 7 },
            new StageParameters { targetSize = 1.6f, shotSpeedChange = 2, rotateSpeedMin = 115f, rotateSpeedMax = 260f, staticKnifeCount = 3, knifeLeft = 12 }, // boss
            new StageParameters { targetSize = 1.36f, reverseTime = 3f, rotateSpeedMin = 175f, rotateSpeedMax = 175f, staticKnifeCount = 2, knifeLeft = 8 },
            // [62-72] time limit from stage 62 (intro card)
            new StageParameters { timer = 14, targetSize = 1.16f, rotateSpeedMin = 175f, rotateSpeedMax = 175f, knifeLeft = 7 }, // intro: timer
            new StageParameters { targetSize = 1.26f, rotateSpeedMin = -90f, rotateSpeedMax = -225f, knifeLeft = 8 },
            new StageParameters { targetSize = 1.46f, reverseTime = 2.5f, speedSwitchTime = 2.5f, rotateSpeedMin = 100f, rotateSpeedMax = 225f, staticKnifeCount = 5, knifeLeft = 7 },
            new StageParameters { targetSize = 1.06f, shotReverse = 2, rotateSpeedMin = 180f, rotateSpeedMax = 180f, knifeLeft = 8 },
            new StageParameters { targetSize = 1.17f, reverseTime = 3.5f, speedSwitchTime = 2.5f, rotateSpeedMin = 100f, rotateSpeedMax = 225f, knifeLeft = 7 },
            new StageParameters { targetSize = 1.27f, speedSwitchTime = 2f, rotateSpeedMin = 100f, rotateSpeedMax = 225f, staticKnifeCount = 3, knifeLeft = 10 },
            new StageParameters { targetSize = 1.07f, rotateSpeedMin = 90f, rotateSpeedMax = 225f, knifeLeft = 9 },
            new StageParameters { targetSize = 1.37f, shotReverse = 2, rotateSpeedMin = 180f, rotateSpeedMax = 180f, knifeLeft = 8 },
            new StageParameters { targetSize = 1.17f, speedSwitchTime = 2f, rotateSpeedMin = 100f, rotateSpeedMax = 225f, staticKnifeCount = 6, knifeLeft = 9 },
            new StageParameters { targetSize = 1.27f, reverseTime = 4f, speedSwitchTime = 1.5f, rotateSpeedMin = 100f, rotateSpeedMax = 225f, knifeLeft = 8 },
            new StageParameters { timer = 16, targetSize = 1.47f, reverseTime = 2.5f, rotateSpeedMin = 180f, rotateSpeedMax = 180f, staticKnifeCount = 5, knifeLeft = 9, angleList = new List<float>{ 0f, 25f, 25f, 155f, 25f } },
            // [73-78] extra knives from the top from stage 73 (intro card)
            new StageParameters { targetSize = 1.07f, rotateSpeedMin = 180f, rotateSpeedMax = 180f, extraKnife = 3, knifeLeft = 8, extraKnifeTime = 2.5f }, // intro: extra knives
            new StageParameters { timer = 18, targetSize = 1.17f, speedSwitchTime = 1.5f, rotateSpeedMin = 100f, rotateSpeedMax = 230f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.27f, speedSwitchTime = 2.5f, rotateSpeedMin = 100f, rotateSpeedMax = 230f, knifeLeft = 9 },
            new StageParameters { targetSize = 1.07f, rotateSpeedMin = 185f, rotateSpeedMax = 185f, staticKnifeCount = 2, extraKnife = 6, knifeLeft = 8, extraKnifeTime = 2.2f },
            new StageParameters { timer = 16, targetSize = 1.38f, reverseTime = 3f, speedSwitchTime = 1.5f, rotateSpeedMin = 100f, rotateSpeedMax = 230f, staticKnifeCount = 5, knifeLeft = 9, angleList = new List<float>{ 0f, 25f, 25f, 25f, 130f } },
            new StageParameters { targetSize = 1.18f, rotateSpeedMin = -90f, rotateSpeedMax = 230f, knifeLeft = 8 },
            // [79-87] hiding knives from stage 79 (intro card), boss at 85
            new StageParameters { targetSize = 1.28f, rotateSpeedMin = 185f, rotateSpeedMax = 185f, knifeLeft = 9, showingTime = 3f, hidingTime = 1.5f }, // intro: hiding
            new StageParameters { targetSize = 1.48f, shotReverse = 1, rotateSpeedMin = 185f, rotateSpeedMax = 185f, knifeLeft = 8 },
            new StageParameters { targetSize = 1.08f, shotReverse = 2, rotateSpeedMin = 185f, rotateSpeedMax = 185f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.18f, rotateSpeedMin = 185f, rotateSpeedMax = 185f, staticKnifeCount = 3, knifeLeft = 9, showingTime = 2.5f, hidingTime = 1.5f },
            new StageParameters { targetSize = 1.28f, shotSpeedChange = 1, rotateSpeedMin = 100f, rotateSpeedMax = 230f, knifeLeft = 8 },
            new StageParameters { targetSize = 1.08f, reverseTime = 2.5f, rotateSpeedMin = 185f, rotateSpeedMax = 185f, knifeLeft = 9 },
            new StageParameters { timer = 19, targetSize = 1.6f, rotateSpeedMin = -110f, rotateSpeedMax = -280f, staticKnifeCount = 6, knifeLeft = 11, showingTime = 2.5f, hidingTime = 1.5f }, // boss
            new StageParameters { targetSize = 1.19f, rotateSpeedMin = -95f, rotateSpeedMax = 240f, knifeLeft = 9 },
            new StageParameters { targetSize = 1.29f, shotReverse = 2, rotateSpeedMin = 190f, rotateSpeedMax = 190f, staticKnifeCount = 4, knifeLeft = 8, angleList = new List<float>{ 0f, 40f, 40f, 40f } },
            // [88-100] a top knife on every throw from stage 88 (intro card), boss at 100
            new StageParameters { targetSize = 1.49f, shotTop = true, rotateSpeedMin = 190f, rotateSpeedMax = 190f, knifeLeft = 5 }, // intro: top knives
            new StageParameters { targetSize = 1.09f, reverseTime = 3f, speedSwitchTime = 1.5f, rotateSpeedMin = 105f, rotateSpeedMax = 240f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.19f, speedSwitchTime = 2.5f, rotateSpeedMin = 105f, rotateSpeedMax = 240f, staticKnifeCount = 4, knifeLeft = 9 }, // fixed start angle
            new StageParameters { targetSize = 1.29f, shotTop = true, rotateSpeedMin = 190f, rotateSpeedMax = 190f, staticKnifeCount = 2, knifeLeft = 9 },
            new StageParameters { targetSize = 1.09f, rotateSpeedMin = 95f, rotateSpeedMax = 240f, staticKnifeCount = 3, knifeLeft = 9, angleList = new List<float>{ 0f, 30f, 30f } },
            new StageParameters { targetSize = 1.39f, rotateSpeedMin = 190f, rotateSpeedMax = 190f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.19f, shotTop = true, rotateSpeedMin = 190f, rotateSpeedMax = 190f, staticKnifeCount = 5, knifeLeft = 6 },
            new StageParameters { targetSize = 1.29f, rotateSpeedMin = 190f, rotateSpeedMax = 190f, extraKnife = 5, knifeLeft = 11, extraKnifeTime = 1.8f },
            new StageParameters { timer = 22, targetSize = 1.49f, shotTop = true, rotateSpeedMin = 195f, rotateSpeedMax = 195f, knifeLeft = 10 },
            new StageParameters { timer = 16, targetSize = 1.1f, reverseTime = 3f, speedSwitchTime = 3f, rotateSpeedMin = 105f, rotateSpeedMax = 245f, staticKnifeCount = 3, knifeLeft = 9 },
            new StageParameters { targetSize = 1.2f, speedSwitchTime = 1.5f, rotateSpeedMin = 105f, rotateSpeedMax = 245f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.3f, reverseTime = 4f, speedSwitchTime = 2.5f, rotateSpeedMin = 105f, rotateSpeedMax = 245f, knifeLeft = 9 },
            new StageParameters { targetSize = 1.6f, speedSwitchTime = 2f, rotateSpeedMin = 125f, rotateSpeedMax = 290f, staticKnifeCount = 6, knifeLeft = 13, showingTime = 2.5f, hidingTime = 1.5f }, // boss
            // [101-130] mixes of the earlier mechanics
            new StageParameters { targetSize = 1.4f, speedSwitchTime = 1.5f, rotateSpeedMin = 105f, rotateSpeedMax = 245f, knifeLeft = 9 },
            new StageParameters { targetSize = 1.2f, rotateSpeedMin = 195f, rotateSpeedMax = 195f, staticKnifeCount = 4, knifeLeft = 11, showingTime = 3f, hidingTime = 1f, angleList = new List<float>{ 0f, 20f, 160f, 20f } },
            new StageParameters { timer = 18, targetSize = 1.3f, speedSwitchTime = 2f, rotateSpeedMin = 105f, rotateSpeedMax = 245f, staticKnifeCount = 4, knifeLeft = 10 },
            new StageParameters { targetSize = 1.5f, speedSwitchTime = 1.5f, rotateSpeedMin = 105f, rotateSpeedMax = 245f, knifeLeft = 9 },
            new StageParameters { targetSize = 1.1f, rotateSpeedMin = 195f, rotateSpeedMax = 195f, knifeLeft = 10, showingTime = 3f, hidingTime = 1f },
            new StageParameters { targetSize = 1.21f, rotateSpeedMin = 195f, rotateSpeedMax = 195f, staticKnifeCount = 2, knifeLeft = 9, showingTime = 2.5f, hidingTime = 1.5f },
            new StageParameters { timer = 18, targetSize = 1.31f, rotateSpeedMin = 200f, rotateSpeedMax = 200f, staticKnifeCount = 5, knifeLeft = 10, showingTime = 2f, hidingTime = 2f, angleList = new List<float>{ 0f, 25f, 25f, 155f, 25f } },
            new StageParameters { targetSize = 1.11f, speedSwitchTime = 2.5f, rotateSpeedMin = 110f, rotateSpeedMax = 250f, knifeLeft = 9 },
            new StageParameters { timer = 19, targetSize = 1.41f, rotateSpeedMin = -100f, rotateSpeedMax = -250f, staticKnifeCount = 5, knifeLeft = 11 },
            new StageParameters { timer = 18, targetSize = 1.21f, rotateSpeedMin = -100f, rotateSpeedMax = 250f, knifeLeft = 10 },
            new StageParameters { timer = 18, targetSize = 1.31f, rotateSpeedMin = 200f, rotateSpeedMax = 200f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.51f, rotateSpeedMin = 200f, rotateSpeedMax = 200f, staticKnifeCount = 3, knifeLeft = 11, showingTime = 2.5f, hidingTime = 1.5f },
            new StageParameters { targetSize = 1.11f, reverseTime = 3f, speedSwitchTime = 1.5f, rotateSpeedMin = 110f, rotateSpeedMax = 250f, knifeLeft = 10 },
            new StageParameters { timer = 20, targetSize = 1.21f, shotTop = true, rotateSpeedMin = 200f, rotateSpeedMax = 200f, knifeLeft = 9 },
            new StageParameters { targetSize = 1.31f, speedSwitchTime = 2f, rotateSpeedMin = 110f, rotateSpeedMax = 250f, staticKnifeCount = 6, knifeLeft = 10 },
            new StageParameters { targetSize = 1.11f, rotateSpeedMin = -100f, rotateSpeedMax = 250f, knifeLeft = 12 },
            new StageParameters { targetSize = 1.42f, shotTop = true, rotateSpeedMin = 200f, rotateSpeedMax = 200f, staticKnifeCount = 6, knifeLeft = 8, angleList = new List<float>{ 0f, 30f, 30f, 120f, 30f, 30f } },
            new StageParameters { targetSize = 1.22f, reverseTime = 3.5f, speedSwitchTime = 3.5f, rotateSpeedMin = 115f, rotateSpeedMax = 255f, staticKnifeCount = 4, knifeLeft = 10 },
            new StageParameters { targetSize = 1.32f, shotReverse = 2, rotateSpeedMin = 205f, rotateSpeedMax = 205f, knifeLeft = 11 },
            new StageParameters { targetSize = 1.52f, rotateSpeedMin = 205f, rotateSpeedMax = 205f, knifeLeft = 10, showingTime = 3f, hidingTime = 1f },
            new StageParameters { timer = 19, targetSize = 1.12f, reverseTime = 3f, speedSwitchTime = 3f, rotateSpeedMin = 115f, rotateSpeedMax = 255f, staticKnifeCount = 2, knifeLeft = 11 },
            new StageParameters { timer = 18, targetSize = 1.22f, shotSpeedChange = 2, rotateSpeedMin = 115f, rotateSpeedMax = 255f, staticKnifeCount = 4, knifeLeft = 10, angleList = new List<float>{ 0f, 40f, 40f, 40f } },
            new StageParameters { targetSize = 1.32f, speedSwitchTime = 2.5f, rotateSpeedMin = 115f, rotateSpeedMax = 255f, knifeLeft = 12 },
            new StageParameters { timer = 17, targetSize = 1.12f, shotTop = true, rotateSpeedMin = 205f, rotateSpeedMax = 205f, staticKnifeCount = 5, knifeLeft = 6 },
            new StageParameters { targetSize = 1.42f, rotateSpeedMin = -100f, rotateSpeedMax = -255f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.23f, reverseTime = 3.5f, speedSwitchTime = 2.5f, rotateSpeedMin = 115f, rotateSpeedMax = 255f, knifeLeft = 11 },
            new StageParameters { targetSize = 1.33f, shotSpeedChange = 1, rotateSpeedMin = 115f, rotateSpeedMax = 255f, staticKnifeCount = 3, knifeLeft = 10 },
            new StageParameters { targetSize = 1.53f, rotateSpeedMin = 205f, rotateSpeedMax = 205f, knifeLeft = 11 },
            new StageParameters { targetSize = 1.13f, shotReverse = 2, rotateSpeedMin = 210f, rotateSpeedMax = 210f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.23f, rotateSpeedMin = 210f, rotateSpeedMax = 210f, staticKnifeCount = 6, extraKnife = 4, knifeLeft = 9, extraKnifeTime = 2f },
            // [131-201] knives lit only after a throw join the mix
            new StageParameters { targetSize = 1.33f, shotSpeedChange = 1, rotateSpeedMin = 115f, rotateSpeedMax = 260f, knifeLeft = 11 },
            new StageParameters { targetSize = 1.13f, rotateSpeedMin = 210f, rotateSpeedMax = 210f, staticKnifeCount = 4, extraKnife = 6, knifeLeft = 7, extraKnifeTime = 2.2f, angleList = new List<float>{ 0f, 45f, 90f, 45f } },
            new StageParameters { targetSize = 1.43f, rotateSpeedMin = 105f, rotateSpeedMax = -260f, staticKnifeCount = 4, knifeLeft = 12 },
            new StageParameters { timer = 19, targetSize = 1.23f, rotateSpeedMin = 210f, rotateSpeedMax = 210f, knifeLeft = 11, showingTime = 0.8f, hidingTime = -1f, shotLight = 2 },
            new StageParameters { targetSize = 1.33f, rotateSpeedMin = 210f, rotateSpeedMax = 210f, knifeLeft = 12, showingTime = 3f, hidingTime = 1f },
            new StageParameters { timer = 19, targetSize = 1.53f, shotSpeedChange = 2, rotateSpeedMin = 115f, rotateSpeedMax = 260f, staticKnifeCount = 2, knifeLeft = 11 },
            new StageParameters { targetSize = 1.14f, rotateSpeedMin = 210f, rotateSpeedMax = 210f, staticKnifeCount = 4, knifeLeft = 13, showingTime = 0.8f, hidingTime = -1f, shotLight = 1, angleList = new List<float>{ 0f, 20f, 160f, 20f } },
            new StageParameters { timer = 20, targetSize = 1.24f, speedSwitchTime = 2.5f, rotateSpeedMin = 115f, rotateSpeedMax = 260f, knifeLeft = 12 },
            new StageParameters { targetSize = 1.34f, rotateSpeedMin = -105f, rotateSpeedMax = -260f, staticKnifeCount = 5, knifeLeft = 11 },
            new StageParameters { targetSize = 1.14f, rotateSpeedMin = -110f, rotateSpeedMax = 270f, knifeLeft = 12 },
            new StageParameters { targetSize = 1.44f, rotateSpeedMin = -110f, rotateSpeedMax = -270f, knifeLeft = 11 },
            new StageParameters { targetSize = 1.24f, shotSpeedChange = 2, rotateSpeedMin = 120f, rotateSpeedMax = 270f, staticKnifeCount = 3, knifeLeft = 12 },
            new StageParameters { targetSize = 1.34f, rotateSpeedMin = 215f, rotateSpeedMax = 215f, knifeLeft = 11, showingTime = 2f, hidingTime = 2f },
            new StageParameters { targetSize = 1.54f, rotateSpeedMin = 215f, rotateSpeedMax = 215f, knifeLeft = 13 },
            new StageParameters { targetSize = 1.14f, reverseTime = 3f, rotateSpeedMin = 215f, rotateSpeedMax = 215f, staticKnifeCount = 6, knifeLeft = 11 },
            new StageParameters { targetSize = 1.25f, shotTop = true, rotateSpeedMin = 215f, rotateSpeedMax = 215f, knifeLeft = 9 },
            new StageParameters { targetSize = 1.35f, rotateSpeedMin = 215f, rotateSpeedMax = 215f, staticKnifeCount = 5, extraKnife = 5, knifeLeft = 11, extraKnifeTime = 1.8f, angleList = new List<float>{ 0f, 25f, 25f, 25f, 130f } },
            new StageParameters { targetSize = 1.15f, rotateSpeedMin = 215f, rotateSpeedMax = 215f, staticKnifeCount = 4, knifeLeft = 11 },
            new StageParameters { targetSize = 1.45f, rotateSpeedMin = 215f, rotateSpeedMax = 215f, knifeLeft = 12 },
            new StageParameters { targetSize = 1.25f, rotateSpeedMin = -110f, rotateSpeedMax = 270f, knifeLeft = 11 },
            new StageParameters { targetSize = 1.35f, rotateSpeedMin = -110f, rotateSpeedMax = -275f, staticKnifeCount = 2, knifeLeft = 13 },
            new StageParameters { timer = 20, targetSize = 1.55f, rotateSpeedMin = 220f, rotateSpeedMax = 220f, staticKnifeCount = 6, knifeLeft = 12, showingTime = 2f, hidingTime = 2f, angleList = new List<float>{ 0f, 30f, 30f, 120f, 30f, 30f } },
            new StageParameters { targetSize = 1.15f, rotateSpeedMin = 220f, rotateSpeedMax = 220f, knifeLeft = 11, showingTime = 3f, hidingTime = 1f },
            new StageParameters { timer = 20, targetSize = 1.25f, shotSpeedChange = 2, rotateSpeedMin = 120f, rotateSpeedMax = 275f, staticKnifeCount = 5, knifeLeft = 12 },
            new StageParameters { targetSize = 1.35f, rotateSpeedMin = 220f, rotateSpeedMax = 220f, knifeLeft = 12, showingTime = 2f, hidingTime = 2f },
            new StageParameters { targetSize = 1.16f, rotateSpeedMin = -110f, rotateSpeedMax = 275f, knifeLeft = 13 },
            new StageParameters { targetSize = 1.46f, speedSwitchTime = 2f, rotateSpeedMin = 120f, rotateSpeedMax = 275f, staticKnifeCount = 3, knifeLeft = 12 },
            new StageParameters { targetSize = 1.26f, rotateSpeedMin = 220f, rotateSpeedMax = 220f, knifeLeft = 14 },
            new StageParameters { targetSize = 1.36f, reverseTime = 4f, speedSwitchTime = 2.5f, rotateSpeedMin = 120f, rotateSpeedMax = 275f, knifeLeft = 13 },
            new StageParameters { targetSize = 1.56f, rotateSpeedMin = 220f, rotateSpeedMax = 220f, staticKnifeCount = 6, knifeLeft = 12, showingTime = 2.5f, hidingTime = 1.5f },
            new StageParameters { targetSize = 1.16f, rotateSpeedMin = 220f, rotateSpeedMax = 220f, knifeLeft = 13, showingTime = 2f, hidingTime = 2f },
            new StageParameters { targetSize = 1.26f, shotTop = true, rotateSpeedMin = 220f, rotateSpeedMax = 220f, staticKnifeCount = 3, knifeLeft = 8, angleList = new List<float>{ 0f, 30f, 30f } },
            new StageParameters { targetSize = 1.36f, rotateSpeedMin = 225f, rotateSpeedMax = 225f, staticKnifeCount = 4, extraKnife = 5, knifeLeft = 12, extraKnifeTime = 1.8f },
            new StageParameters { targetSize = 1.16f, rotateSpeedMin = -110f, rotateSpeedMax = 280f, knifeLeft = 12 },
            new StageParameters { targetSize = 1.46f, rotateSpeedMin = 110f, rotateSpeedMax = -280f, knifeLeft = 14 },
            new StageParameters { targetSize = 1.27f, shotReverse = 1, rotateSpeedMin = 225f, rotateSpeedMax = 225f, staticKnifeCount = 2, knifeLeft = 13 },
            new StageParameters { targetSize = 1.37f, shotSpeedChange = 1, rotateSpeedMin = 125f, rotateSpeedMax = 280f, staticKnifeCount = 4, knifeLeft = 12, angleList = new List<float>{ 0f, 45f, 90f, 45f } },
            new StageParameters { targetSize = 1.57f, rotateSpeedMin = -110f, rotateSpeedMax = 280f, knifeLeft = 13 },
            new StageParameters { targetSize = 1.17f, rotateSpeedMin = 225f, rotateSpeedMax = 225f, staticKnifeCount = 5, extraKnife = 3, knifeLeft = 10, extraKnifeTime = 2.5f },
            new StageParameters { targetSize = 1.27f, rotateSpeedMin = 110f, rotateSpeedMax = 280f, knifeLeft = 13 },
            new StageParameters { targetSize = 1.37f, shotReverse = 2, rotateSpeedMin = 225f, rotateSpeedMax = 225f, knifeLeft = 12 },
            new StageParameters { targetSize = 1.17f, rotateSpeedMin = -110f, rotateSpeedMax = 280f, staticKnifeCount = 3, knifeLeft = 14 },
            new StageParameters { targetSize = 1.47f, shotTop = true, rotateSpeedMin = 225f, rotateSpeedMax = 225f, knifeLeft = 11 },
            new StageParameters { targetSize = 1.27f, shotReverse = 1, rotateSpeedMin = 230f, rotateSpeedMax = 230f, knifeLeft = 12 },
            new StageParameters { targetSize = 1.37f, rotateSpeedMin = 230f, rotateSpeedMax = 230f, staticKnifeCount = 6, knifeLeft = 13 },
            new StageParameters { targetSize = 1.57f, shotTop = true, rotateSpeedMin = 230f, rotateSpeedMax = 230f, knifeLeft = 12 },
            new StageParameters { targetSize = 1.18f, shotSpeedChange = 1, rotateSpeedMin = 125f, rotateSpeedMax = 290f, staticKnifeCount = 5, knifeLeft = 13, angleList = new List<float>{ 0f, 25f, 25f, 155f, 25f } },
            new StageParameters { targetSize = 1.28f, shotTop = true, rotateSpeedMin = 230f, rotateSpeedMax = 230f, staticKnifeCount = 4, knifeLeft = 8 },
            new StageParameters { targetSize = 1.38f, rotateSpeedMin = 230f, rotateSpeedMax = 230f, knifeLeft = 15, showingTime = 0.8f, hidingTime = -1f, shotLight = 1 },
            new StageParameters { targetSize = 1.18f, speedSwitchTime = 2.5f, rotateSpeedMin = 125f, rotateSpeedMax = 290f, knifeLeft = 14 },
            new StageParameters { targetSize = 1.48f, rotateSpeedMin = 230f, rotateSpeedMax = 230f, staticKnifeCount = 2, extraKnife = 3, knifeLeft = 13, extraKnifeTime = 2.5f },
            new StageParameters { targetSize = 1.28f, rotateSpeedMin = 230f, rotateSpeedMax = 230f, staticKnifeCount = 5, knifeLeft = 14, showingTime = 2f, hidingTime = 2f, angleList = new List<float>{ 0f, 25f, 25f, 25f, 130f } },
            new StageParameters { targetSize = 1.38f, reverseTime = 4f, speedSwitchTime = 2.5f, rotateSpeedMin = 125f, rotateSpeedMax = 290f, knifeLeft = 13 },
            new StageParameters { targetSize = 1.58f, shotSpeedChange = 2, rotateSpeedMin = 125f, rotateSpeedMax = 290f, staticKnifeCount = 5, knifeLeft = 14 },
            new StageParameters { targetSize = 1.18f, speedSwitchTime = 1.5f, rotateSpeedMin = 130f, rotateSpeedMax = 295f, knifeLeft = 13 },
            new StageParameters { targetSize = 1.29f, shotReverse = 1, rotateSpeedMin = 235f, rotateSpeedMax = 235f, knifeLeft = 15 },
            new StageParameters { targetSize = 1.39f, rotateSpeedMin = 235f, rotateSpeedMax = 235f, staticKnifeCount = 3, knifeLeft = 14 },
            new StageParameters { targetSize = 1.19f, shotSpeedChange = 2, rotateSpeedMin = 130f, rotateSpeedMax = 295f, knifeLeft = 13 },
            new StageParameters { targetSize = 1.49f, rotateSpeedMin = 235f, rotateSpeedMax = 235f, knifeLeft = 14, showingTime = 0.6f, hidingTime = -1f, shotLight = 1 },
            new StageParameters { targetSize = 1.29f, reverseTime = 3.5f, rotateSpeedMin = 235f, rotateSpeedMax = 235f, staticKnifeCount = 6, knifeLeft = 13 },
            new StageParameters { timer = 22, targetSize = 1.39f, rotateSpeedMin = -120f, rotateSpeedMax = -295f, knifeLeft = 14 },
            new StageParameters { targetSize = 1.59f, reverseTime = 2.5f, rotateSpeedMin = 235f, rotateSpeedMax = 235f, staticKnifeCount = 4, knifeLeft = 13, angleList = new List<float>{ 0f, 40f, 40f, 40f } },
            new StageParameters { timer = 22, targetSize = 1.19f, rotateSpeedMin = 120f, rotateSpeedMax = -295f, staticKnifeCount = 4, knifeLeft = 14 },
            new StageParameters { targetSize = 1.29f, shotTop = true, rotateSpeedMin = 235f, rotateSpeedMax = 235f, knifeLeft = 10 },
            new StageParameters { targetSize = 1.39f, shotTop = true, rotateSpeedMin = 235f, rotateSpeedMax = 235f, knifeLeft = 11 },
            new StageParameters { targetSize = 1.2f, reverseTime = 2.5f, speedSwitchTime = 2.5f, rotateSpeedMin = 130f, rotateSpeedMax = 300f, staticKnifeCount = 2, knifeLeft = 14 },
            new StageParameters { timer = 21, targetSize = 1.5f, shotSpeedChange = 1, rotateSpeedMin = 130f, rotateSpeedMax = 300f, staticKnifeCount = 3, knifeLeft = 13, angleList = new List<float>{ 0f, 30f, 30f } },
            new StageParameters { targetSize = 1.3f, rotateSpeedMin = 240f, rotateSpeedMax = 240f, knifeLeft = 14, showingTime = 0.6f, hidingTime = -1f, shotLight = 2 },
            new StageParameters { timer = 22, targetSize = 1.4f, rotateSpeedMin = 120f, rotateSpeedMax = -300f, staticKnifeCount = 5, knifeLeft = 14 },
            new StageParameters { timer = 25, targetSize = 1.6f, reverseTime = 2.5f, rotateSpeedMin = 240f, rotateSpeedMax = 240f, knifeLeft = 16 },
            new StageParameters { timer = 24, targetSize = 1.2f, rotateSpeedMin = 120f, rotateSpeedMax = -300f, knifeLeft = 15 },
        };
    }
}
