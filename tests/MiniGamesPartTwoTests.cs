/*
 * Each test builds one mini-game scene out of plain game objects, sets their private fields
 * through Wire, turns the canvas on, and then drives the game with simulated frames, mouse, keys
 * and drags before checking its state and score. Frame builds the parts every game shares: the
 * tutorial, the count-down and result prefabs, and the manager object. Result waits for the result
 * panel that a finished game spawns. Holder and Ingredient build registered food prefabs for the
 * food games to instantiate. Every field is set before the owning object or canvas is activated,
 * so the components start with their wiring in place.
 */
using System;
using System.Collections.Generic;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.DoaHarian;
using GARRETRA.MiniGame.Masak;
using GARRETRA.MiniGame.Maze;
using GARRETRA.MiniGame.PilihMakan;
using GARRETRA.MiniGame.PilihMakan2;
using GARRETRA.MiniGame.Snake;
using GARRETRA.MiniGame.TulisHuruf;
using GARRETRA.Timeline;
using MatchThree.Hijaiyah1;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GARRETRA.Start.Scenes;

namespace GARRETRA.Tests
{
    /// <summary>Mini-games, part two: Maze, Snake, DoaHarian, Masak, PilihMakan, PilihMakan2, TulisHuruf, sort order.</summary>
    public class MiniGamesPartTwoTests : EngineTest
    {
        /// <summary>
        /// Maps each name to a blank sprite and keeps the order of the names, so an array index
        /// matches the food or character index the level uses.
        /// </summary>
        private static Sprite[] Sprites(params string[] names) { return Array.ConvertAll(names, Sprite.Blank); }

        private static GameObject Canvas() { return Node("Canvas", null, typeof(Canvas)); }

        /// <summary>
        /// Creates a fresh instance of the ScriptableObject type and sets its private fields from
        /// the alternating name and value arguments, the way a level asset would be filled in the
        /// editor.
        /// </summary>
        private static T Asset<T>(params object[] fields) where T : ScriptableObject
        {
            return Wire(ScriptableObject.CreateInstance<T>(), fields);
        }

        /// <summary>
        /// The frame every mini-game scene holds, wired to its manager: how-to-play panel (closed),
        /// a one-second count-down and the result panel; the manager's object is made under the canvas.
        /// </summary>
        private static GameObject Frame(out GameObject canvas, params Type[] components)
        {
            // The count-down starts at 1, so a game begins about one second after its canvas turns
            // on; the tests wait 1.2 s to cover it.
            GameObject countDown = Make("Count Down");
            Wire(countDown.AddComponent<UICountDown>(), "_countText", Text("Number", countDown.transform), "_count", 1);
            // The count-down is registered under ResourcePaths rather than placed in the scene, so
            // the manager has to get it by that path.
            Engine.RegisterPrefab(ResourcePaths.UICountDownPath, countDown);
            GameObject result = Make("Result");
            Wire(result.AddComponent<UIStarScoreResult>(), "_scoreText", Text("Score", result.transform));
            // The result panel is registered the same way; it only appears in the scene once a
            // game ends, and Result waits for that.
            Engine.RegisterPrefab(ResourcePaths.UIResultPath, result);

            canvas = Canvas();
            GameObject panel = Node("Panel", canvas.transform);
            panel.SetActive(false);
            var tutorial = Wire(Node("Tutorial", canvas.transform).AddComponent<UITutorial>(), "_panel", panel, "_playBtn", Button("Play", canvas.transform));
            // The manager object carries every given component type, so extra systems such as a
            // Timer or a scoring system sit on the same object as the manager.
            GameObject manager = Node("GameManager", canvas.transform, components);
            // Only the first component type is given the tutorial and the canvas; any other types
            // are added but not wired here.
            Wire(manager.GetComponent(components[0]), "_tutorial", tutorial, "_UICanvas", canvas.GetComponent<Canvas>());
            return manager;
        }

        private static UIStarScoreResult Result()
        {
            // Polls for up to 120 s of simulated time, because the panel exists only after the
            // game has ended; the lookup after the wait returns null if it never came.
            Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIStarScoreResult>() != null, 120f);
            return UnityEngine.Object.FindObjectOfType<UIStarScoreResult>();
        }

        [Fact]
        public void MazeIsBuiltFromItsLevelAndTheShipCollectsTheGoalsForTheResult()
        {
            // The camera is placed at z = -10, facing the stage, so that WorldToScreenPoint later
            // turns a world point into a usable tap position.
            Make("Camera", null, false).AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
            // The wall and goal are built as prefab templates, and their tags are what the test
            // uses afterwards to find the spawned copies.
            GameObject wall = Make("Wall", null, false);
            wall.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
            wall.AddComponent<StageWall>();
            wall.tag = "Wall";
            GameObject goal = Make("Star", null, false);
            goal.AddComponent<CircleCollider2D>().isTrigger = true;
            goal.tag = "Goal";
            // A 1 by 1 maze with one goal and 60 seconds to play, so the whole level is one cell
            // with the ship in it.
            var level = Asset<GARRETRA.MiniGame.Maze.LevelConfiguration>("_size", new GARRETRA.MiniGame.Maze.Class.IntVector2(1, 1),
                "_wall", Engine.RegisterPrefab("Maze/Wall", wall), "_goal", Engine.RegisterPrefab("Maze/Star", goal), "_goalCount", 1, "_duration", 60f);

            GameObject manager = Frame(out GameObject canvas, typeof(MazeGameManager));
            // The three-star threshold is set to 1 so that the score asserted at the end can be
            // checked against three stars.
            manager.GetComponent<MazeScoringSystem>().StarConverter.ThreeStarThresholder = 1f;
            GameObject stage = Make("Stage", canvas.transform, false);
            GameObject ship = Make("Ship", stage.transform, false);
            // The Player tag and the trigger collider let the goal's trigger recognise the ship
            // when the two overlap.
            ship.tag = "Player";
            ship.AddComponent<CircleCollider2D>().isTrigger = true;
            ship.AddComponent<Animator>();
            GameObject jet = Make("Jet", ship.transform, false), death = Make("Death", ship.transform, false);
            jet.AddComponent<Animator>();
            death.AddComponent<Animator>();
            Wire(ship.AddComponent<Spaceship>(), "_jetAnimationController", jet, "_deathAnimationController", death,
                "_onDeathParticle", Engine.RegisterPrefab("Maze/Boom", Make("Boom", null, false)),
                "_hasteParticle", Make("Haste", ship.transform, false).AddComponent<ParticleSystem>(),
                "_slowParticle", Make("Slow", ship.transform, false).AddComponent<ParticleSystem>());
            Wire(manager.GetComponent<MazeGameManager>(), "_defaultConfiguration", level, "_stage", stage.transform,
                "_spawnManager", Make("Spawner", stage.transform, false).AddComponent<SpawnManager>(),
                "_UITimer", Text("Timer", canvas.transform), "_UIProgress", Text("Progress", canvas.transform));
            // Turning the canvas on starts the manager, and one frame is enough for it to build
            // the walls and spawn the goal from the level.
            canvas.SetActive(true);
            Engine.Frame();

            Assert.Equal(8, UnityEngine.Object.FindObjectsOfType<StageWall>().Length);   // one cell walled all round
            GameObject star = GameObject.FindGameObjectWithTag("Goal");
            // At x = 1.5 the goal lies between the ship and the right-hand wall, so a move to the
            // right passes through it.
            star.transform.position = new Vector3(1.5f, 0, 0);  // the spawned goal, put in the ship's cell
            // The timer only runs once the count-down has finished, and a tap made earlier than
            // that would not be seen.
            Engine.RunUntil(() => MazeGameManager.Instance.GetTimerStatus());
            // The press lasts a single frame and is then released; the tap lies to the right of
            // the ship, so the ship moves right.
            Input.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(5, 0, 0)), true);   // tap to the right
            Engine.Frame();
            Input.SetMouse(Vector3.zero, false);
            // Collecting the goal destroys it, so the wait ends once the ship has reached it.
            Engine.RunUntil(() => star == null);
            Assert.Equal("1 dari 1", GameObject.Find("Progress").GetComponent<Text>().text);
            Assert.True(ship.transform.position.x > 0.5f && ship.transform.position.x < 2f);   // stopped by the wall

            UIStarScoreResult result = Result();
            // With 60 s left the score is 8000 + 60 × 50 = 11000; the lower bound of 8000 + 55 ×
            // 50 = 10750 allows up to five seconds to be used.
            Assert.InRange(result.Score, 8000 + 55 * 50, 8000 + 60 * 50);   // all goals and the seconds left
            Assert.Equal(3, result.Star);
        }

        /// <summary>An ingredient (image, tick, name text) of the given kind.</summary>
        private static FoodIngredient Ingredient(Type kind, Transform parent)
        {
            // The food gets an image and an animator, a name text and a tick image; kind is
            // FoodIngredient or a subclass such as FoodItem.
            GameObject food = Node("Food", parent, typeof(Image), typeof(Animator));
            Text("Name", food.transform);
            return Wire((FoodIngredient)food.AddComponent(kind), "TickImage", Node("Tick", food.transform, typeof(Image)).GetComponent<Image>());
        }

        /// <summary>A prefab holding an ingredient, as the option and goal prefabs do.</summary>
        private static T Holder<T>(string name, string foodField, Type kind, params object[] fields) where T : Component
        {
            GameObject holder = Node(name, null, typeof(Image));
            // The food field name and a new ingredient are added to the caller's field pairs, so
            // the holder's food field points at its own child ingredient.
            var fieldList = new List<object>(fields) { foodField, Ingredient(kind, holder.transform) };
            Wire(holder.AddComponent<T>(), fieldList.ToArray());
            // The component comes from the registered prefab, which is the object a manager's
            // prefab field is given.
            return Engine.RegisterPrefab("Food/" + name, holder).GetComponent<T>();
        }

        [Fact]
        public void MasakCountsTheIngredientsPutInThePotAndScoresBothDishes()
        {
            // Three food sprites, two sets, two goals and three options per set, each goal wanting
            // one ingredient, and 60 s in all.
            var level = Asset<LevelConfigurations>("_foodItemImage", Sprites("Obj_Bawang", "Obj_Tomat", "Obj_Cabai"), "_countSet", 2,
                "_maximumCompletionTime", 60f, "_countFoodGoal", 2, "_countFoodOption", 3, "_maximumGoalQuantity", 1);
            GameObject manager = Frame(out GameObject canvas, typeof(MasakGameManager));
            GameObject pot = Node("Panci", canvas.transform, typeof(Image));
            var tracker = Wire(Node("Stars", canvas.transform).AddComponent<UIStarTracker>(), "_slider", Node("Slider", canvas.transform, typeof(Slider)).GetComponent<Slider>(),
                "_stars", new[] { Make("1", canvas.transform), Make("2", canvas.transform), Make("3", canvas.transform) });
            Wire(manager.GetComponent<MasakGameManager>(), "_defaultConfiguration", level, "_panci", pot,
                "_backgroundImage", Node("Background", canvas.transform, typeof(Image)).GetComponent<Image>(),
                "_goalPanel", Make("Goals", canvas.transform).transform, "_optionPanel", Make("Options", canvas.transform).transform,
                "_goalPrefab", Holder<FoodIngredientGoal>("Goal", "_foodIngredient", typeof(FoodIngredient), "_quantity", Text("Amount", null)),
                "_optionPrefab", Holder<FoodIngredientOption>("Option", "_foodIngredientItem", typeof(FoodIngredient)),
                "_timerText", Text("Timer", canvas.transform), "_starTracker", tracker);
            canvas.SetActive(true);
            // The wait covers the one-second count-down, after which the first set's goals and
            // options exist.
            Engine.RunFor(1.2f);                               // count-down, then the options and the goals

            var goals = UnityEngine.Object.FindObjectsOfType<FoodIngredientGoal>();
            var options = UnityEngine.Object.FindObjectsOfType<FoodIngredientOption>();
            Assert.Equal(2, goals.Length);
            Assert.Equal(3, options.Length);
            // Option returns the ingredient of the first option whose type passes the test, and
            // Goal tells whether any current goal has that type.
            FoodIngredient Option(Func<int, bool> wanted) { return Array.Find(options, o => wanted(o.FoodIngredientItem.Type)).FoodIngredientItem; }
            bool Goal(int type) { return Array.Exists(goals, g => g.Food.Type == type); }

            // An option whose type no goal has; it is dragged first to show that an unwanted
            // ingredient does not score.
            FoodIngredient other = Option(t => !Goal(t));
            EventSystem.Drag(other.gameObject, Vector2.zero, Vector2.one, pot);
            Assert.True(other.IsInteractable);                  // no goal wants it: not counted
            Assert.Equal(0f, manager.GetComponent<MasakScoringSystem>().Score);

            FoodIngredient first = Option(Goal);
            // The option's parent before the drag, used to check that it comes back there after
            // being dropped on the pot.
            Transform shelf = first.transform.parent;
            EventSystem.Drag(first.gameObject, Vector2.zero, Vector2.one, pot);
            Assert.Equal(shelf, first.transform.parent);        // back in its place, used up
            Assert.False(first.IsInteractable);
            Assert.Equal(1750f, manager.GetComponent<MasakScoringSystem>().Score);   // (10000 - 60 s x 50) / 4 goals
            // The other goal's type, so the two drags together complete the first dish.
            FoodIngredient second = Option(t => Goal(t) && t != first.Type);
            EventSystem.Drag(second.gameObject, Vector2.zero, Vector2.one, pot);
            // Once the first dish is complete the manager sets up the next one, which makes every
            // option usable again.
            Engine.RunFor(0.1f);                               // the next dish
            Assert.All(options, o => Assert.True(o.FoodIngredientItem.IsInteractable));
            goals = UnityEngine.Object.FindObjectsOfType<FoodIngredientGoal>();
            // Each goal of the second dish is given the option of the same type, which completes
            // the last set.
            foreach (FoodIngredientGoal goal in goals) EventSystem.Drag(Option(t => t == goal.Food.Type).gameObject, Vector2.zero, Vector2.one, pot);

            UIStarScoreResult result = Result();               // both dishes done: each second left adds 50
            // 7000 is 4 × 1750 for the four goals over both dishes; adding 50 per second left
            // gives 9750 for 55 s and 9950 for 59 s.
            Assert.InRange(result.Score, 7000 + 55 * 50, 7000 + 59 * 50);
        }

        [Fact]
        public void PilihMakanFeedsEachAnimalTheFoodsItsLevelTextGivesIt()
        {
            // Four foods and two animals; with the associative flag, the text names the foods each
            // animal takes.
            var level = Asset<LevelConfigurations>("_foodItemImage", Sprites("Obj_Wortel", "Obj_Daging", "Obj_Rumput", "Obj_Ikan"),
                "_characterImage", Sprites("Hewan_Kelinci", "Hewan_Kucing"), "_isAssociative", true,
                "_foodConfigText", "Kelinci - Wortel, Rumput\nKucing - Ikan, Daging", "_countSet", 2, "_countFoodGoal", 2, "_countFoodOption", 4);
            // From the sprite order, Kelinci is 0 and takes Wortel 0 and Rumput 2, and Kucing is 1
            // and takes Daging 1 and Ikan 3.
            var foods = new Dictionary<int, int[]> { { 0, new[] { 0, 2 } }, { 1, new[] { 1, 3 } } };   // by animal, as the text says
            GameObject character = Node("Character", null, typeof(PilihMakanCharacter));   // made first: it starts before the manager
            // The manager object also holds a Timer and a MasakScoringSystem, which the manager
            // finds on its own object.
            GameObject frameManager = Frame(out GameObject canvas, typeof(PilihMakanGameManager), typeof(Timer), typeof(MasakScoringSystem));
            // The character is moved under the canvas without keeping its world position and is
            // then turned on.
            character.transform.SetParent(canvas.transform, false);
            character.SetActive(true);
            GameObject plate = Node("Piring", canvas.transform, typeof(Image));
            Transform options = Make("Options", canvas.transform).transform;
            // The registered FoodItem prefab is what the manager puts on the plate; it is the same
            // kind as the ingredient the option holder carries.
            var food = Engine.RegisterPrefab("Food/Item", Ingredient(typeof(FoodItem), null).gameObject).GetComponent<FoodItem>();
            // StarTracker has no leading underscore, as in the manager's own field; the rest of
            // the fields follow the usual naming.
            Wire(frameManager.GetComponent<PilihMakanGameManager>(), "_defaultConfiguration", level, "_duration", 60, "_plateObject", plate,
                "_backgroundImage", Node("Background", canvas.transform, typeof(Image)).GetComponent<Image>(),
                "_optionPanel", new[] { Node("Row", options, typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>() },
                "_goalPanel", Node("Goals", canvas.transform, typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>(),
                "_foodPrefab", food, "_goalPrefab", Holder<FoodIngredientGoal>("Goal", "_foodIngredient", typeof(FoodIngredient), "_quantity", Text("Amount", null)),
                "_optionPrefab", Holder<FoodIngredientOption>("Option", "_foodIngredientItem", typeof(FoodItem)), "_timerText", Text("Timer", canvas.transform),
                "StarTracker", Wire(Node("Stars", canvas.transform).AddComponent<UIStarTracker>(), "_slider", Node("Slider", canvas.transform, typeof(Slider)).GetComponent<Slider>()),
                "_setCompletedParticleFX", Engine.RegisterPrefab("FX/Done", Make("Done", null, false)).AddComponent<ParticleSystem>(),
                "_gambarMeja", Node("Meja", canvas.transform, typeof(Image)).GetComponent<Image>(), "_backgroundOptionPanel", options.gameObject.AddComponent<Image>());
            canvas.SetActive(true);
            Engine.RunFor(1.2f);

            var manager = PilihMakanGameManager.Instance;
            FoodIngredient Option(int type) { return Array.Find(UnityEngine.Object.FindObjectsOfType<FoodIngredientOption>(), o => o.FoodIngredientItem.Type == type).FoodIngredientItem; }
            // There are two stages, one for each animal, and the animal is read from CurrentIndex
            // so the test does not depend on which comes first.
            for (int stage = 0; stage < 2; stage++)
            {
                int[] wanted = foods[PilihMakanCharacter.Instance.CurrentIndex];
                var goals = Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<FoodIngredientGoal>(), g => g.Food.Type);
                Array.Sort(goals);
                Assert.Equal(wanted, goals);                   // this animal's foods are the goals
                // Subtracting the index from 1 picks the other animal, and its first food is the
                // wrong choice for this stage.
                FoodIngredient wrong = Option(foods[1 - PilihMakanCharacter.Instance.CurrentIndex][0]);
                EventSystem.Drag(wrong.gameObject, Vector2.zero, Vector2.one, plate);
                Assert.Equal(0, manager.CountSuccess);          // another animal's food is not counted
                EventSystem.Drag(Option(wanted[0]).gameObject, Vector2.zero, Vector2.one, plate);
                Assert.Equal(1, manager.CountSuccess);
                // The accepted food stays on the plate as its only child until the stage ends.
                Assert.Equal(1, plate.transform.childCount);    // it is on the plate
                EventSystem.Drag(Option(wanted[1]).gameObject, Vector2.zero, Vector2.one, plate);
                // The 3.5 s wait covers clearing the plate and bringing in the next animal, or the
                // end of the game after the last one.
                Engine.RunFor(3.5f);                            // the plate is cleared, the next animal comes
            }

            UIStarScoreResult result = Result();                // the last animal is fed: the end
            // 10000 − 22 × 35 = 9230, and 9230 / 4 = 2307.5 for each food, so the four foods add
            // up to 9230.
            Assert.Equal(9230, result.Score);                  // 4 goals give 22 s; each food (10000 - 22 x 35) / 4
        }

        [Fact]
        public void SnakeTurnsOnTheNextGridLineAndItsBodyTurnsThere()
        {
            // The body part prefab has a collider, renderers for its shape and look, and an
            // animated leg.
            GameObject stage = Make("Stage", null, false);
            GameObject body = Make("Body", null, false);
            body.AddComponent<BoxCollider2D>();
            GameObject leg = Make("Leg", body.transform, false);
            leg.AddComponent<Animator>();
            Wire(body.AddComponent<SnakePart>(), "BodySpriteRenderer", body.AddComponent<SpriteRenderer>(),
                "SpriteOfBodyPart", Make("Look", body.transform, false).AddComponent<SpriteRenderer>(), "Theleg", leg);
            Engine.RegisterPrefab("Snake/Body", body);

            // The head stays inactive while its fields are set and is turned on only afterwards,
            // so it starts fully wired.
            GameObject head = Make("Head", stage.transform, false);
            head.SetActive(false);
            Wire(head.AddComponent<SnakeMovement>(), "BodyPartGameObject", body, "TheHeadImage", head.AddComponent<SpriteRenderer>(),
                "HeadSprites", Sprites("h0", "h1", "h2"), "BodySprites", Sprites("b0", "b1", "b2"), "TailSprites", Sprites("t0", "t1", "t2"),
                "ChiliEffect", Make("Chili", head.transform, false), "ConfusionEffect", Make("Confused", head.transform, false),
                "LeftButton", Button("Left", stage.transform), "RightButton", Button("Right", stage.transform),
                "LeftButtonImage", Node("L", stage.transform, typeof(Image)).GetComponent<Image>(),
                "RightButtonImage", Node("R", stage.transform, typeof(Image)).GetComponent<Image>(),
                "NormalSpeed", 3f, "BodyLength", 3, "BodyInterval", 0.5f, "TurnInterval", 1f, "IsSpawningBodyPart", true);
            head.SetActive(true);

            Engine.RunFor(1.2f);                               // held one second, then heading up
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<SnakePart>().Length);   // head and two parts
            // The right-arrow press is taken in a single frame, and the head then keeps going
            // until it reaches the next grid line, where it turns.
            Input.PressKey(KeyCode.RightArrow);
            Engine.Frame();
            // The wait runs until the head has moved right past x = 1, which happens only after
            // the turn.
            Engine.RunUntil(() => head.transform.position.x > 1f);
            Assert.Equal(4f, head.transform.position.y);       // turned on the next grid line, y = 4
            Assert.Equal(270f, head.transform.eulerAngles.z, 1);

            // The first spawned body part goes by this name, and following it shows that the body
            // turns at the same place as the head.
            Transform first = GameObject.Find("Snake No (1)").transform;
            Engine.RunUntil(() => first.position.x > 0.5f);
            Assert.Equal(4f, first.position.y, 1);             // the body turned where the head did
            Assert.Equal(270f, first.eulerAngles.z, 1);
        }

        [Fact]
        public void SortOrderManagerSetsTheParticlesLayerAndOrder()
        {
            // The renderer whose sorting the manager should set sits on the same object as the
            // particle system.
            GameObject fx = Make("Sparkle", null, false);
            fx.AddComponent<ParticleSystem>();
            Renderer renderer = fx.AddComponent<Renderer>();
            GameObject go = Make("Sorter", null, false);
            // The sorter is inactive while its layer, order and particle system are set, and
            // turning it on lets it apply them when it starts.
            go.SetActive(false);
            Wire(go.AddComponent<SortOrderManager>(), "_layer", "Effects", "_sortOrder", 7, "_particle", fx.GetComponent<ParticleSystem>());
            go.SetActive(true);
            Engine.Frame();
            Assert.Equal("Effects", renderer.sortingLayerName);
            Assert.Equal(7, renderer.sortingOrder);
        }

        /// <summary>
        /// A verse piece with an image, a VerseID, a PlayVerseManager holding the right and wrong
        /// images, and a drag handler.
        /// </summary>
        private static MiniGame1DragHandler Verse(string name, int id, Transform parent)
        {
            GameObject go = Node(name, parent, typeof(Image), typeof(VerseID));
            go.GetComponent<VerseID>().Id = id;
            Wire(go.AddComponent<PlayVerseManager>(), "_rightAnswer", Node("Right", go.transform, typeof(Image)).GetComponent<Image>(),
                "_wrongAnswer", Node("Wrong", go.transform, typeof(Image)).GetComponent<Image>());
            return go.AddComponent<MiniGame1DragHandler>();
        }

        private static void DragVerse(MiniGame1DragHandler piece, Component slot)
        {
            piece.OnPointerDown();                             // the piece's EventTrigger on press
            // The piece is dragged from the origin to (5, 5) and dropped on the slot's object.
            EventSystem.Drag(piece.gameObject, Vector2.zero, new Vector2(5, 5), slot.gameObject);
        }

        [Fact]
        public void DoaHarianVersesInTheirSlotsCompleteTheRowAndAWrongSlotRefusesThem()
        {
            // A row of two slots with ids 0 and 1; a piece is meant to belong in the slot with the
            // same id.
            GameObject canvas = Canvas();
            GameObject row = Node("Row", canvas.transform);
            var slots = new List<MiniGame1SlotDropZone>();
            for (int i = 0; i < 2; i++)
            {
                GameObject slot = Node("Slot" + i, row.transform, typeof(VerseID));
                slot.GetComponent<VerseID>().Id = i;
                slots.Add(slot.AddComponent<MiniGame1SlotDropZone>());
            }
            Transform pile = Node("Pile", canvas.transform).transform;
            MiniGame1DragHandler first = Verse("Bismillah", 0, pile), second = Verse("Ar-Rahman", 1, pile);
            // Registered so the manager can spawn it when a piece is dropped in the wrong slot.
            GameObject wrongFx = Engine.RegisterPrefab("FX/Wrong", Make("WrongFX", null, false));
            GameObject done = Node("Done", canvas.transform);
            done.SetActive(false);
            GameObject manager = Node("GameManager", canvas.transform);
            // The manager gets its single row, an animator, the wrong effect and the completed
            // panel, which starts hidden.
            Wire(manager.AddComponent<GARRETRA.MiniGame.DoaHarian.GameManager>(), "_rows", new[] { row.transform },
                "_ali", manager.AddComponent<Animator>(), "_wrongEffect", wrongFx, "_completedPanel", done);
            canvas.SetActive(true);
            Engine.Frame();

            DragVerse(second, slots[0]);                       // wrong slot: refused, back on the pile
            Assert.Equal(pile.transform, second.transform.parent);
            // The wrong drop spawned a clone of the registered effect prefab.
            Assert.Equal("WrongFX(Clone)", GameObject.Find("WrongFX(Clone)").name);

            // Both pieces in their own slots complete the row.
            DragVerse(first, slots[0]);
            DragVerse(second, slots[1]);
            Assert.Equal(slots[1].transform, second.transform.parent);
            Assert.True(first.GetComponent<PlayVerseManager>().transform.Find("Right").GetComponent<Image>().enabled);
            // Completing the row shows the panel and returns the manager to Idle.
            Assert.True(done.activeSelf);
            Assert.Equal(GARRETRA.MiniGame.DoaHarian.GameManager.DragState.Idle, GARRETRA.MiniGame.DoaHarian.GameManager.Instance.CurrentState);
        }

        /// <summary>
        /// Each call builds a new canvas with one stroke of three dots and its coordinator, an
        /// answer status with its image, a letter with its audio, and the manager; it returns the
        /// dots and the answer image.
        /// </summary>
        private static (DotHijaiyah[] dots, Image answer) Letter(Sprite right, Sprite wrong)
        {
            GameObject canvas = Canvas();
            GameObject line = Engine.RegisterPrefab("Line", Make("Line", null, false));
            line.AddComponent<LineRenderer>();
            GameObject stroke = Node("Stroke", canvas.transform);
            var dots = new DotHijaiyah[3];
            for (int i = 0; i < dots.Length; i++) dots[i] = Node("Dot" + i, stroke.transform, typeof(Image), typeof(DotHijaiyah)).GetComponent<DotHijaiyah>();
            var coordinator = Wire(stroke.AddComponent<SetOfDotCoordinator>(), "_linePrefab", line.GetComponent<LineRenderer>(), "_dotCollections", new List<DotHijaiyah>(dots));
            GameObject status = Node("Status", canvas.transform, typeof(Animator));
            Image answer = Node("Answer", status.transform, typeof(Image)).GetComponent<Image>();
            Wire(status.AddComponent<AnswerStatus>(), "_answerImage", answer);
            Huruf huruf = Wire(Node("Huruf", canvas.transform).AddComponent<Huruf>(), "_hurufAudio", new AudioDetail { Clip = AudioClip.Blank("alif") });
            Wire(Node("Manager", canvas.transform).AddComponent<TulisHurufManager>(), "_strokes", new List<SetOfDotCoordinator> { coordinator },
                "_huruf", huruf, "_answerStatus", status.GetComponent<AnswerStatus>(), "_rightSprite", right, "_wrongSprite", wrong);
            canvas.SetActive(true);
            Engine.Frame();
            return (dots, answer);
        }

        /// <summary>
        /// The pointer goes down on the first dot in the order, enters each following dot in turn,
        /// and comes up on the last one.
        /// </summary>
        private static void Trace(DotHijaiyah[] dots, params int[] order)
        {
            var data = new PointerEventData(null);
            dots[order[0]].OnPointerDown(data);                // the finger goes down on the first dot...
            for (int i = 1; i < order.Length; i++) EventSystem.Enter(dots[order[i]].gameObject, Vector2.zero);
            dots[order[order.Length - 1]].OnPointerUp(data);   // ...and is lifted on the last
        }

        [Fact]
        public void TulisHurufAcceptsALetterTracedInOrderAndNotOutOfOrder()
        {
            Sprite right = Sprite.Blank("benar"), wrong = Sprite.Blank("salah");
            var letter = Letter(right, wrong);
            // Dots 0, 1, 2 in order make the answer image show the right sprite.
            Trace(letter.dots, 0, 1, 2);
            Assert.Equal(right, letter.answer.sprite);

            var other = Letter(right, wrong);
            // On a new letter, the order 0, 2, 1 makes it show the wrong sprite.
            Trace(other.dots, 0, 2, 1);
            Assert.Equal(wrong, other.answer.sprite);
        }

        private static Food MakeFood(string id, FoodType type, Transform parent)
        {
            // A food with its id, a blank sprite named after the id, and its food type.
            return Wire(Node(id, parent, typeof(Image)).AddComponent<Food>(), "_id", id, "_sprite", Sprite.Blank(id), "_foodType", type);
        }

        [Fact]
        public void PilihMakan2CharacterEatsTheFoodItLikesAndRefusesAnother()
        {
            // The shelf holds both foods, and the plate is a drop zone.
            GameObject canvas = Canvas();
            Transform shelf = Node("Shelf", canvas.transform).transform;
            Food carrot = MakeFood("Wortel", FoodType.Sayuran, shelf), fish = MakeFood("Ikan", FoodType.Ikan, shelf);
            GameObject plate = Node("Piring", canvas.transform, typeof(FoodDropZone));
            // A picky rabbit whose only preferred food is Wortel of type Sayuran.
            Character rabbit = Asset<Character>("_id", "Kelinci", "_isPickyEater", true, "_characterSprite", Sprite.Blank("Kelinci"),
                "_preferredFoods", new[] { Asset<FoodData>("_id", "Wortel", "_foodType", FoodType.Sayuran) });
            Image look = Node("Kelinci", canvas.transform, typeof(Image)).GetComponent<Image>();
            Wire(Node("GameManager", canvas.transform).AddComponent<GARRETRA.MiniGame.PilihMakan2.GameManager>(),
                "_character", rabbit, "_plate", plate, "_characterImage", look);
            canvas.SetActive(true);
            Engine.Frame();

            // The fish is not among the rabbit's preferred foods, so the plate refuses it.
            EventSystem.Drag(fish.gameObject, Vector2.zero, Vector2.one, plate);
            Assert.Equal(shelf, fish.transform.parent);        // refused: back on the shelf
            EventSystem.Drag(carrot.gameObject, Vector2.zero, Vector2.one, plate);
            Assert.Equal(plate.transform, carrot.transform.parent);
            // Half a second lets the rabbit eat the carrot that was accepted.
            Engine.RunFor(0.5f);
            Assert.True(carrot == null);                      // eaten
            Assert.True(fish != null);
            Assert.Equal(1, shelf.childCount);                 // the placeholders are gone
        }
    }
}
