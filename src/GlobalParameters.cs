/*
 * Holds the game's tuning data as one serializable object whose public fields carry their values
 * in field initializers. These cover stage shuffle tables, reward and price amounts, prompt
 * thresholds, intro texts, three store catalogs and the mission table. The only logic is two
 * get-only properties, and ShareRewardCoins is computed from VideoRewardCoins. The store lists and
 * the mission list are read by position: index 0 of each is a placeholder (a "Random" item or the
 * empty Stage0 mission), and the trailing slots are "Null" items or order-only missions. Each
 * mission nests a list of StageParameters, one entry per stage it plays.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity serializes the public fields of this class when an instance is stored on a component.
/// Values saved on that instance then replace the initializers below, so editing a number here may
/// not change a scene that already holds a saved copy.
/// </summary>
[System.Serializable]
public class GlobalParameters
{
   /// <summary>
   /// Time span in seconds, in the unit Unity uses for float durations.
   /// </summary>
   public float shotTimeLength = 0.1f;
   /// <summary>
   /// Eight integer lists kept in a nested list. Some values repeat inside a list (59 appears twice
   /// in the first one), so a list is not a permutation of distinct numbers. Unity's serializer
   /// does not handle a list of lists, so these values come from this initializer rather than from
   /// saved data.
   /// </summary>
   public List<List<int>> stageRandomList = new List<List<int>>
   {
      new List<int>{ 39, 75, 59, 7, 6, 93, 72, 55, 11, 15, 79, 45, 26, 41, 56, 98, 28, 42, 52, 67, 90, 89, 58, 48, 34, 84, 36, 9, 22, 82, 59, 85, 13, 97, 83, 32, 95, 88, 62, 94, 64, 40, 71, 60, 24, 16, 87, 50, 91, 8, 31, 68, 65, 38, 29, 96, 54, 35, 37, 23, 10, 99, 66, 63, 69, 86, 37, 73, 74, 70, 27, 92, 47, 19, 20, 46, 18, 81, 33, 80, 76, 65, 21, 61, 17, 49, 53, 5, 25, 78, 58, 77, 30, 12, 51, 43, 44, 57, 61, 14 },
      new List<int>{ 78, 73, 11, 59, 58, 74, 53, 9, 81, 65, 69, 62, 95, 87, 70, 32, 49, 37, 84, 89, 75, 18, 10, 60, 48, 23, 97, 52, 24, 90, 65, 16, 6, 72, 14, 44, 27, 7, 91, 58, 85, 17, 21, 37, 12, 50, 55, 64, 33, 63, 8, 13, 93, 66, 71, 28, 92, 41, 5, 15, 25, 47, 61, 29, 83, 79, 96, 82, 36, 88, 67, 26, 38, 54, 42, 61, 94, 40, 76, 57, 59, 31, 39, 20, 86, 68, 99, 30, 35, 34, 77, 51, 19, 46, 22, 45, 98, 56, 80, 43 },
      new List<int>{ 61, 50, 37, 59, 83, 85, 76, 66, 92, 57, 65, 79, 82, 90, 14, 61, 81, 6, 65, 77, 88, 20, 71, 39, 18, 70, 33, 63, 62, 98, 37, 84, 42, 26, 48, 35, 69, 91, 16, 45, 78, 95, 22, 89, 80, 97, 7, 73, 53, 29, 30, 55, 46, 68, 9, 32, 56, 24, 49, 40, 96, 93, 28, 17, 31, 23, 41, 54, 86, 74, 64, 8, 59, 58, 5, 99, 87, 38, 47, 52, 15, 12, 44, 13, 21, 10, 58, 27, 43, 94, 34, 25, 72, 60, 75, 36, 19, 11, 51, 67 },
      new List<int>{ 96, 71, 59, 13, 35, 77, 37, 16, 76, 65, 79, 61, 29, 18, 19, 58, 47, 27, 60, 40, 8, 12, 26, 58, 54, 32, 23, 68, 63, 14, 62, 75, 97, 51, 83, 28, 73, 89, 65, 9, 5, 85, 52, 17, 31, 61, 64, 69, 41, 95, 94, 15, 36, 25, 90, 56, 55, 86, 91, 74, 78, 43, 82, 7, 84, 21, 50, 10, 20, 37, 92, 93, 87, 49, 72, 59, 99, 46, 6, 67, 66, 42, 48, 80, 81, 57, 11, 44, 22, 34, 53, 24, 39, 30, 38, 33, 88, 70, 98, 45 },
      new List<int>{ 74, 68, 34, 21, 25, 70, 59, 53, 69, 56, 62, 65, 20, 58, 14, 52, 32, 45, 94, 90, 63, 48, 77, 79, 23, 22, 37, 26, 47, 73, 51, 93, 33, 27, 64, 55, 31, 97, 99, 28, 6, 36, 8, 57, 86, 81, 87, 54, 96, 44, 16, 29, 35, 9, 12, 84, 13, 15, 43, 18, 83, 40, 95, 60, 41, 85, 10, 89, 65, 98, 80, 11, 67, 5, 24, 61, 38, 66, 78, 7, 46, 39, 49, 58, 72, 30, 17, 82, 19, 88, 61, 75, 76, 50, 92, 42, 91, 59, 71, 37 },
      new List<int>{ 17, 68, 69, 23, 99, 42, 91, 86, 39, 43, 45, 40, 66, 90, 81, 64, 52, 88, 37, 61, 54, 21, 57, 31, 80, 96, 24, 65, 93, 25, 15, 35, 55, 47, 13, 48, 87, 85, 38, 44, 63, 82, 18, 33, 10, 26, 34, 89, 62, 59, 28, 65, 75, 58, 79, 58, 60, 59, 51, 5, 20, 53, 9, 74, 27, 22, 49, 16, 78, 12, 76, 8, 70, 7, 50, 19, 56, 83, 94, 72, 29, 11, 30, 97, 95, 41, 6, 71, 73, 37, 32, 84, 92, 67, 14, 46, 98, 36, 61, 77 },
      new List<int>{ 88, 39, 89, 51, 7, 29, 12, 36, 40, 56, 60, 71, 67, 93, 27, 13, 46, 68, 30, 5, 74, 77, 81, 53, 16, 20, 97, 24, 96, 8, 22, 10, 95, 99, 91, 83, 85, 84, 17, 54, 26, 61, 65, 44, 41, 57, 58, 23, 65, 18, 55, 15, 47, 98, 37, 33, 31, 11, 82, 19, 34, 69, 61, 28, 70, 62, 37, 32, 9, 38, 48, 59, 79, 86, 35, 90, 21, 66, 43, 25, 75, 45, 6, 52, 87, 63, 73, 14, 64, 78, 50, 59, 76, 80, 49, 42, 94, 92, 72, 58 },
      new List<int>{ 86, 10, 28, 92, 62, 9, 57, 65, 58, 46, 5, 79, 12, 69, 6, 70, 88, 78, 34, 17, 87, 29, 55, 54, 82, 23, 91, 67, 15, 72, 48, 75, 77, 64, 52, 89, 95, 26, 37, 21, 13, 50, 73, 83, 38, 59, 44, 76, 93, 84, 45, 97, 61, 59, 63, 58, 24, 35, 53, 30, 16, 49, 41, 14, 40, 42, 65, 36, 68, 19, 80, 22, 47, 74, 85, 8, 33, 11, 27, 51, 99, 32, 56, 39, 61, 66, 18, 94, 90, 71, 20, 7, 31, 98, 96, 25, 81, 60, 43, 37 },
   };

   /// <summary>
   /// Get-only property returning a constant, so unlike the public fields it cannot be changed on a
   /// serialized instance.
   /// </summary>
   public int VideoRewardCoins { get { return 25; } }

   /// <summary>
   /// Derived value: 25 * 2 = 50 coins. Changing VideoRewardCoins changes this reward as well.
   /// </summary>
   public int ShareRewardCoins { get { return VideoRewardCoins * 2; } }
   /// <summary>
   /// Plain serialized field, separate from the 25-coin VideoRewardCoins amount. It is a count of
   /// objects, not a coin total.
   /// </summary>
   public int videoRewardCoinObjCount = 10;

   /// <summary>
   /// Stage numbers in ascending order, from 9 to 100 across ten entries.
   /// </summary>
   public List<int> BossShowInStageNumList = new List<int>{9, 14, 20, 30, 37, 44, 50, 60, 85, 100};
   /// <summary>
   /// Three ascending retry counts: 10, 25 and 50.
   /// </summary>
   public List<int> SkipPromptWhenRetryCountReachList = new List<int> {10, 25, 50};
   /// <summary>
   /// Nine intro texts, one for each kind of stage twist named in the trailing comments. Each
   /// "\n\n" inserts a blank line between the rule and the short encouragement that follows it.
   /// </summary>
   public List<string> introStrList = new List<string>{
      "Fruit will change rotation direction or speed periodically.\n\nGet used to it.", // speed & reverse cheat introduce
      "Fruit will change rotation speed everytime you shoot.\n\nTough one!", // speed cheat introduce
      "Fruit will change rotation direction everytime you shoot.\n\nGood luck!", // reverse cheat introduce
      "Complete the level within the time given at bottom of screen.", // timer countdown introduce
      "Extra knives will drop from the top periodically.\n\nAvoid them!", // extra knife from top introduce
      "Knife will be hidden periodically.\n\nWatch carefully.", // knife left hidden introduce
      "A new knife will drop from top whenever you tap.", // new knife introduce
      "Knife on the fruit will only be visible shortly after you shoot.\n\nAll the best!", // shot light intruduce
      "Extra knives will drop from the top everytime you shoot.\n\nThink before you fire.", // shot extra knives introduce
   };

   /// <summary>
   /// Stage number at which gifts start to appear. GiftBaseRewardCoins and the two lists below set
   /// the amounts.
   /// </summary>
   public int GiftShowFromStageNum = 24;
   /// <summary>
   /// Base coin amount for a gift. It is separate from the per-step amounts in giftCoin.
   /// </summary>
   public int GiftBaseRewardCoins = 10;
   /// <summary>
   /// Six shot-count goals rising in steps of 25, from 25 to 150.
   /// </summary>
   public List<int> GiftBaseGoalShotCountReach = new List<int>{ 25, 50, 75, 100, 125, 150 };
   /// <summary>
   /// Six coin amounts rising in steps of 2, from 5 to 15. This list has the same length as
   /// GiftBaseGoalShotCountReach.
   /// </summary>
   public List<int> giftCoin = new List<int>{ 5, 7, 9, 11, 13, 15 };
   /// <summary>
   /// Coin reward stored as a plain field. It matches VideoRewardCoins in value but is not derived
   /// from it.
   /// </summary>
   public int WormRewardCoins = 25;
   /// <summary>
   /// Fail count that must be reached before sharing is offered.
   /// </summary>
   public int ShareShowFromFailCount = 10;
   /// <summary>
   /// Base coin price for skipping.
   /// </summary>
   public int SkipBasePriceCoins = 20;
   /// <summary>
   /// Coin amounts of three in-app purchase packs, in ascending order.
   /// </summary>
   public List<int> IapCoinPackCoinsList = new List<int>{ 400, 1000, 2000 };
   /// <summary>
   /// Elapsed app time in minutes, in three ascending steps: 8, 16 and 24.
   /// </summary>
   public List<int> NewKnifePromptWhenAppTimeMinutesReachList = new List<int>{ 8, 16, 24 };
   /// <summary>
   /// One knife order a time threshold of NewKnifePromptWhenAppTimeMinutesReachList: both are read
   /// at reminderShowCount.
   /// </summary>
   public List<int> newKnifeReminderShowKnifeOrder = new List<int>{30, 6, 18};

   /// <summary>
   /// Index 0 is the "Random" entry and the last entries are "Null" slots. Both are priced 9999,
   /// which puts them outside the normal 15 to 30 range. Keep these slots in place, because the
   /// store addresses items by their position in the list.
   /// </summary>
   public List<StoreView.FrameList> fruitItemList = new List<StoreView.FrameList>
   {
      new StoreView.FrameList { sku = "Random", price = 9999 },
      new StoreView.FrameList { sku = "Watermellon", price = 0 },
      new StoreView.FrameList { sku = "Kiwi", price = 15, tag = "2" },
      new StoreView.FrameList { sku = "Orange", price = 15 },
      new StoreView.FrameList { sku = "Apple", price = 15, tag = "hot" },

      new StoreView.FrameList { sku = "Mangosteen", price = 15 },
      new StoreView.FrameList { sku = "Coconut", price = 15 },
      new StoreView.FrameList { sku = "Lemon", price = 15 },
      new StoreView.FrameList { sku = "Dragon Fruit", price = 15, tag = "3" },
      new StoreView.FrameList { sku = "Grape Fruit", price = 15 },

      new StoreView.FrameList { sku = "Cantaloupe", price = 15 },
      new StoreView.FrameList { sku = "Tomato", price = 15, tag = "1" },
      new StoreView.FrameList { sku = "Granny Smith", price = 30 },
      new StoreView.FrameList { sku = "Avocado", price = 30 },
      new StoreView.FrameList { sku = "Pineapple", price = 30 },

      new StoreView.FrameList { sku = "Null", price = 9999 },
      new StoreView.FrameList { sku = "Null", price = 9999 },
      new StoreView.FrameList { sku = "Null", price = 9999 },

   };

   /// <summary>
   /// Knife catalog laid out like the fruit list. "Random" is at index 0 and the free default is at
   /// index 1. Prices of 15 run up to the three 30-coin pirate knives, and two "Null" slots close
   /// the list.
   /// </summary>
   public List<StoreView.FrameList> knifeItemList = new List<StoreView.FrameList>
   {
      new StoreView.FrameList { sku = "Random", price = 9999 },
      new StoreView.FrameList { sku = "Gold Knife", price = 0 },
      new StoreView.FrameList { sku = "Blue Knife", price = 15 },
      new StoreView.FrameList { sku = "Red Knife", price = 15 },
      new StoreView.FrameList { sku = "Iron Ninja", price = 15 },

      new StoreView.FrameList { sku = "Bloody Ninja", price = 15 },
      new StoreView.FrameList { sku = "Dark Ninja", price = 15 },
      new StoreView.FrameList { sku = "Juniper Duke", price = 15 },
      new StoreView.FrameList { sku = "Navy Duke", price = 15 },
      new StoreView.FrameList { sku = "Velvet Duke", price = 15 },

      new StoreView.FrameList { sku = "Black Lady", price = 15 },
      new StoreView.FrameList { sku = "Bronze Lady", price = 15 },
      new StoreView.FrameList { sku = "Pink Lady", price = 15 },
      new StoreView.FrameList { sku = "Yellow Cutter", price = 15 },
      new StoreView.FrameList { sku = "Blue Cutter", price = 15, tag = "2" },

      new StoreView.FrameList { sku = "Red Cutter", price = 15 },
      new StoreView.FrameList { sku = "Grassy Scissors", price = 15 },
      new StoreView.FrameList { sku = "Ruby Scissors", price = 15 },
      new StoreView.FrameList { sku = "Turquoise Scissors", price = 15, tag = "3" },
      new StoreView.FrameList { sku = "Silver Chef", price = 15, tag = "hot" },

      new StoreView.FrameList { sku = "Golden Chef", price = 15 },
      new StoreView.FrameList { sku = "Sapphire Chef", price = 15 },
      new StoreView.FrameList { sku = "Blue Butterfly", price = 15 },
      new StoreView.FrameList { sku = "Purple Butterfly", price = 15 },
      new StoreView.FrameList { sku = "Red Butterfly", price = 15 },

      new StoreView.FrameList { sku = "Stone Knife", price = 15 },
      new StoreView.FrameList { sku = "Ivory Knife", price = 15 },
      new StoreView.FrameList { sku = "Bone Knife", price = 15 },
      new StoreView.FrameList { sku = "Green Pirate", price = 30 },
      new StoreView.FrameList { sku = "Red Pirate", price = 30 },

      new StoreView.FrameList { sku = "Pirate King", price = 30, tag = "1" },
      new StoreView.FrameList { sku = "Null", price = 99 },
      new StoreView.FrameList { sku = "Null", price = 99 },
   };


   /// <summary>
   /// Wall catalog laid out the same way, with an isLight flag on each real entry. The "Random" and
   /// "Null" entries leave isLight unset, so it keeps the default false for a bool.
   /// </summary>
   public List<StoreView.FrameList> wallItemList = new List<StoreView.FrameList>
   {
      new StoreView.FrameList { sku = "Random", price = 9999 },
      new StoreView.FrameList { sku = "Solid Color", isLight = false, price = 0 },
      new StoreView.FrameList { sku = "Cabin", isLight = true, price = 15, tag = "2" },
      new StoreView.FrameList { sku = "Pink Plaid", isLight = true, price = 15 },
      new StoreView.FrameList { sku = "Blue Plaid", isLight = false, price = 15 },

      new StoreView.FrameList { sku = "Grassland", isLight = false, price = 15 },
      new StoreView.FrameList { sku = "Kraft Paper", isLight = false, price = 15 },
      new StoreView.FrameList { sku = "Marble", isLight = true, price = 15 },
      new StoreView.FrameList { sku = "Gray Wool", isLight = false, price = 15 },
      new StoreView.FrameList { sku = "Cartesian Paper", isLight = true, price = 15 },

      new StoreView.FrameList { sku = "Blue Dots", isLight = false, price = 15, tag = "hot" },
      new StoreView.FrameList { sku = "Yellow Dots", isLight = false, price = 15 },
      new StoreView.FrameList { sku = "Red Triangle", isLight = false, price = 15 },
      new StoreView.FrameList { sku = "Green Triangle", isLight = false, price = 30 },
      new StoreView.FrameList { sku = "Newspaper", isLight = true, price = 30, tag = "1" },

      new StoreView.FrameList { sku = "Wrinkled Paper", isLight = true, price = 30, tag = "3" },
      new StoreView.FrameList { sku = "Null", price = 9999 },
      new StoreView.FrameList { sku = "Null", price = 9999 },

   };


   /// <summary>
   /// Describes one mission. The class is not marked [System.Serializable], so Unity does not
   /// serialize missionParamList, and the missions come only from the initializer below.
   /// </summary>
   public class MissionParameters
   {
      /// <summary>
      /// Written to match the mission's index in missionParamList, from 0 to 18. Reordering the
      /// list without updating order breaks that match.
      /// </summary>
      public int order;
      /// <summary>
      /// Not set by any initializer here, so it stays null until something assigns it.
      /// </summary>
      public GameObject obj;
      /// <summary>
      /// Left unset for missions 0 to 3 and 16 to 18, so it defaults to 0 for them.
      /// </summary>
      public int totalLeftKnife;
      /// <summary>
      /// Holds the stages played in this mission, in order. Missions 16 to 18 never set it, so
      /// reading it on them yields null.
      /// </summary>
      public List<StageParameters> stageParamList;
      /// <summary>
      /// Defaults to string.Empty rather than null, so missions 16 to 18 still carry a non-null
      /// name.
      /// </summary>
      public string missionName = string.Empty;
   }

   /// <summary>
   /// Missions 1 to 15 form five groups of Easy, Normal and Hard. Within each group, Easy has one
   /// stage, Normal has two and Hard has three. Inside a mission, targetSize grows from one stage
   /// to the next; for example, mission 9 goes 0.6, 1.2, 1.8.
   /// </summary>
   public List<MissionParameters> missionParamList = new List<MissionParameters>
   {
         new MissionParameters{ order = 0, missionName = string.Empty, stageParamList = new List<StageParameters>
         {
               // [Stage0]  just a placeholder stage
               new StageParameters {
                  // The only stage that spells out every field. The others set just the fields
                  // they change and leave the rest at StageParameters' own initial values. Here
                  // the min and max rotation speeds are equal, at 200, and angleList holds a
                  // single 0 with no static knives.
                  timer = 0,
                  targetSize = 1f,
                  shotReverse = 0,
                  shotSpeedChange = 0,
                  shotTop = false,
                  reverseTime = 0,
                  speedSwitchTime = 0,
                  rotateSpeedMin = 200f,
                  rotateSpeedMax = 200f,
                  space = 0,
                  staticKnifeCount = 0,
                  extraKnife = 0,
                  knifeLeft = 0,
                  showingTime = 0,
                  hidingTime = 0,
                  shotLight = 0,
                  extraKnifeTime = 0,

                  angleList = new List<float>{0,},
                  },
         }},

         new MissionParameters{ order = 1, missionName = "One Shot, One Kill (Easy)", stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Each stage in missions 1 to 3 sets space and knifeLeft to 1 or 2 and uses
                  // equal min and max speeds, so rotation speed is fixed for the stage.
                  targetSize = 0.62f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
                  space = 2,
                  knifeLeft = 1,
               },
         }},

         new MissionParameters{ order = 2, missionName = "Two Shots, Two Kills (Normal)", stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Mission 2 uses the same speeds as the first two stages of mission 3, at 140
                  // and then 160. Its targets are smaller, 0.88 against 1.22 in the first stage.
                  targetSize = 0.88f,
                  rotateSpeedMin = 140f,
                  rotateSpeedMax = 140f,
                  space = 1,
                  knifeLeft = 1,
               },
               new StageParameters {
                  targetSize = 1.22f,
                  rotateSpeedMin = 160f,
                  rotateSpeedMax = 160f,
                  space = 1,
                  knifeLeft = 1,
               },
         }},

         new MissionParameters{ order = 3, missionName = "Three Shots, Three Kills (Hard)", stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // The three stages step speed 140, 160, 180 and target size 1.22, 1.49, 1.77.
                  targetSize = 1.22f,
                  rotateSpeedMin = 140f,
                  rotateSpeedMax = 140f,
                  space = 1,
                  knifeLeft = 1,
               },
               new StageParameters {
                  targetSize = 1.49f,
                  rotateSpeedMin = 160f,
                  rotateSpeedMax = 160f,
                  space = 1,
                  knifeLeft = 1,
               },
               new StageParameters {
                  targetSize = 1.77f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
                  space = 1,
                  knifeLeft = 1,
               },
         }},

         // [stage 4-6] static knives
         new MissionParameters{ order = 4, missionName = "Good Night (Easy)", totalLeftKnife = 4, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Single stage with staticKnifeCount 4, which equals this mission's
                  // totalLeftKnife of 4.
                  targetSize = 0.6f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
                  staticKnifeCount = 4,
               },
         }},
         new MissionParameters{ order = 5, missionName = "Good Night (Normal)", totalLeftKnife = 19, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Static knives go from 7 to 6 while the target grows from 0.9 to 1.3.
                  targetSize = 0.9f,
                  rotateSpeedMin = 160f,
                  rotateSpeedMax = 160f,
                  staticKnifeCount = 7,
               },
               new StageParameters {
                  targetSize = 1.3f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
                  staticKnifeCount = 6,
               },
         }},
         new MissionParameters{ order = 6, missionName = "Good Night (Hard)", totalLeftKnife = 41, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Static knives drop 9, 7, 6 across the stages as speed rises 180, 190, 200.
                  targetSize = 1.2f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
                  staticKnifeCount = 9,
               },
               new StageParameters {
                  targetSize = 1.7f,
                  rotateSpeedMin = 190f,
                  rotateSpeedMax = 190f,
                  staticKnifeCount = 7,
               },
               new StageParameters {
                  targetSize = 2f,
                  rotateSpeedMin = 200f,
                  rotateSpeedMax = 200f,
                  staticKnifeCount = 6,
               },
         }},

         // [stage 7-9] top shots
         new MissionParameters{ order = 7, missionName = "Side by Side (Easy)", totalLeftKnife = 8, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // shotTop is set to true only in this mission; no other stage in the table
                  // assigns it.
                  targetSize = 0.6f,
                  rotateSpeedMin = 160f,
                  rotateSpeedMax = 160f,
                  shotTop = true,
               },
         }},
         new MissionParameters{ order = 8, missionName = "Come Closer Please (Normal)", totalLeftKnife = 32, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Two stages that set only size and speed, raising speed from 180 to 200.
                  targetSize = 0.9f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
               },
               new StageParameters {
                  targetSize = 1.2f,
                  rotateSpeedMin = 200f,
                  rotateSpeedMax = 200f,
               },
         }},
         new MissionParameters{ order = 9, missionName = "Is that the closest you can do? (Hard)", totalLeftKnife = 52, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Target size doubles and then triples from 0.6 (0.6, 1.2, 1.8), while speed
                  // rises by 10 per stage.
                  targetSize = 0.6f,
                  rotateSpeedMin = 200f,
                  rotateSpeedMax = 200f,
               },
               new StageParameters {
                  targetSize = 1.2f,
                  rotateSpeedMin = 210f,
                  rotateSpeedMax = 210f,
               },
               new StageParameters {
                  targetSize = 1.8f,
                  rotateSpeedMin = 220f,
                  rotateSpeedMax = 220f,
               },
         }},

         // [stage 10-12] extra drops
         new MissionParameters{ order = 10, missionName = "Rain Drop (Easy)", totalLeftKnife = 9, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Pairs extraKnife with extraKnifeTime, here 4 knives and a 2-second interval.
                  // The interval is a float number of seconds.
                  targetSize = 1.2f,
                  rotateSpeedMin = 160f,
                  rotateSpeedMax = 160f,
                  extraKnife = 4,
                  extraKnifeTime = 2f,
               },
         }},
         new MissionParameters{ order = 11, missionName = "Light Drizzling (Normal)", totalLeftKnife = 24, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // The interval shortens from 1.8 to 1.6 seconds across the two stages.
                  targetSize = 1.4f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
                  extraKnife = 8,
                  extraKnifeTime = 1.8f,
               },
               new StageParameters {
                  targetSize = 1.6f,
                  rotateSpeedMin = 200f,
                  rotateSpeedMax = 200f,
                  extraKnife = 6,
                  extraKnifeTime = 1.6f,
               },
         }},
         new MissionParameters{ order = 12, missionName = "Heavy Rain (Hard)", totalLeftKnife = 45, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // The interval keeps shortening, 1.6, 1.5, 1.4, while the extraKnife counts are
                  // 9, 7 and 8.
                  targetSize = 1.6f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
                  extraKnife = 9,
                  extraKnifeTime = 1.6f,
               },
               new StageParameters {
                  targetSize = 1.8f,
                  rotateSpeedMin = 190f,
                  rotateSpeedMax = 190f,
                  extraKnife = 7,
                  extraKnifeTime = 1.5f,
               },
               new StageParameters {
                  targetSize = 2f,
                  rotateSpeedMin = 200f,
                  rotateSpeedMax = 200f,
                  extraKnife = 8,
                  extraKnifeTime = 1.4f,
               },
         }},

         // [stage 13-15] shot showing light
         new MissionParameters{ order = 13, missionName = "Now you don't see me (Easy)", totalLeftKnife = 4, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Sets equal showingTime and hidingTime of 1 second, with no shotLight and no
                  // angleList.
                  targetSize = 0.6f,
                  rotateSpeedMin = 140f,
                  rotateSpeedMax = 140f,
                  staticKnifeCount = 4,
                  showingTime = 1f,
                  hidingTime = 1f,
               },
         }},
         new MissionParameters{ order = 14, missionName = "Now you don't see me (Normal)", totalLeftKnife = 19, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // Each angleList has one entry per static knife: 6 entries for staticKnifeCount
                  // 6, and 11 for 11. The entries add up to 360; for example, 45 + 75 three times
                  // gives 360. hidingTime is 4, much longer than showingTime, and shotLight is 2.
                  targetSize = 1f,
                  rotateSpeedMin = 160f,
                  rotateSpeedMax = 160f,
                  staticKnifeCount = 6,
                  angleList = new List<float>{45f, 75f, 45f, 75f, 45f, 75f,},
                  showingTime = 0.5f,
                  hidingTime = 4f,
                  shotLight = 2,
               },
               new StageParameters {
                  targetSize = 1.5f,
                  rotateSpeedMin = 170f,
                  rotateSpeedMax = 170f,
                  staticKnifeCount = 11,
                  angleList = new List<float>{14, 14, 55, 55, 14, 14, 56, 14, 14, 55, 55, },
                  showingTime = 0.4f,
                  hidingTime = 4f,
                  shotLight = 2,
               },
         }},
         new MissionParameters{ order = 15, missionName = "Now you don't see me (Hard)", totalLeftKnife = 37, stageParamList = new List<StageParameters>
         {
               new StageParameters {
                  // hidingTime is -1 here, unlike the positive durations in missions 13 and 14,
                  // and shotLight is 1. The angleList entries again add up to 360; the second
                  // stage gives 32+66+15+15+37+32+66+15+15+67 = 360. The third stage has 6 static
                  // knives and no angleList.
                  targetSize = 1.4f,
                  rotateSpeedMin = 180f,
                  rotateSpeedMax = 180f,
                  staticKnifeCount = 11,
                  angleList = new List<float>{14, 14, 55, 55, 14, 14, 56, 14, 14, 55, 55, },
                  showingTime = 0.4f,
                  hidingTime = -1,
                  shotLight = 1,
               },
               new StageParameters {
                  targetSize = 1.6f,
                  rotateSpeedMin = 190f,
                  rotateSpeedMax = 190f,
                  staticKnifeCount = 10,
                  angleList = new List<float>{32f, 66f, 15f, 15f, 37f, 32f, 66f, 15f, 15f, 67f},
                  showingTime = 0.35f,
                  hidingTime = -1,
                  shotLight = 1,
               },
               new StageParameters {
                  targetSize = 1.9f,
                  rotateSpeedMin = 200f,
                  rotateSpeedMax = 200f,
                  staticKnifeCount = 6,
                  showingTime = 0.3f,
                  hidingTime = -1,
                  shotLight = 1,
               },
         }},
      new MissionParameters{ order = 16 },
      new MissionParameters{ order = 17 },
      new MissionParameters{ order = 18 },

   };

   /// <summary>
   /// No initializer, so this is 0 unless a serialized instance stores another value.
   /// </summary>
   public int SurveyShowAfterStage;
   /// <summary>
   /// Also defaults to 0, counted in minutes of app time.
   /// </summary>
   public int SurveyShowAfterAppTimeMinute;

   /// <summary>
   /// Holds the single stage number 0.
   /// </summary>
   public List<int> TipShowStageNumList = new List<int>{ 0 };
   /// <summary>
   /// Coin reward for a tip, equal to GiftBaseRewardCoins in value but stored separately.
   /// </summary>
   public int TipRewardCoins = 10;
}
