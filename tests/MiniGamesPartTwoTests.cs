using System;
using System.Collections.Generic;
using GARRETRA.MiniGame.DoaHarian;
using GARRETRA.MiniGame.PilihMakan2;
using GARRETRA.MiniGame.Snake;
using GARRETRA.MiniGame.TulisHuruf;
using MatchThree.Hijaiyah1;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>Mini-games, part two: Maze, Snake, DoaHarian, Masak, PilihMakan, PilihMakan2, TulisHuruf, sort order.</summary>
    public class MiniGamesPartTwoTests : EngineTest
    {
        private static GameObject Node(string name, Transform parent, params Type[] components)
        {
            GameObject go = Make(name, parent);
            if (parent == null) go.SetActive(false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        private static T Wire<T>(T target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2) Engine.SetField(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        private static Button Button(string name, Transform parent) { return Node(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>(); }

        private static Sprite[] Sprites(params string[] names) { return Array.ConvertAll(names, Sprite.Blank); }

        private static GameObject Canvas() { return Node("Canvas", null, typeof(Canvas)); }

        private static T Asset<T>(params object[] fields) where T : ScriptableObject
        {
            return Wire(ScriptableObject.CreateInstance<T>(), fields);
        }

        [Fact]
        public void SnakeTurnsOnTheNextGridLineAndItsBodyTurnsThere()
        {
            GameObject stage = Make("Stage", null, false);
            GameObject body = Make("Body", null, false);
            body.AddComponent<BoxCollider2D>();
            GameObject leg = Make("Leg", body.transform, false);
            leg.AddComponent<Animator>();
            Wire(body.AddComponent<SnakePart>(), "BodySpriteRenderer", body.AddComponent<SpriteRenderer>(),
                "SpriteOfBodyPart", Make("Look", body.transform, false).AddComponent<SpriteRenderer>(), "Theleg", leg);
            Engine.RegisterPrefab("Snake/Body", body);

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
            Input.PressKey(KeyCode.RightArrow);
            Engine.Frame();
            Engine.RunUntil(() => head.transform.position.x > 1f);
            Assert.Equal(4f, head.transform.position.y);       // turned on the next grid line, y = 4
            Assert.Equal(270f, head.transform.eulerAngles.z, 1);

            Transform first = GameObject.Find("Snake No (1)").transform;
            Engine.RunUntil(() => first.position.x > 0.5f);
            Assert.Equal(4f, first.position.y, 1);             // the body turned where the head did
            Assert.Equal(270f, first.eulerAngles.z, 1);
        }

        [Fact]
        public void SortOrderManagerSetsTheParticlesLayerAndOrder()
        {
            GameObject fx = Make("Sparkle", null, false);
            fx.AddComponent<ParticleSystem>();
            Renderer renderer = fx.AddComponent<Renderer>();
            GameObject go = Make("Sorter", null, false);
            go.SetActive(false);
            Wire(go.AddComponent<SortOrderManager>(), "_layer", "Effects", "_sortOrder", 7, "_particle", fx.GetComponent<ParticleSystem>());
            go.SetActive(true);
            Engine.Frame();
            Assert.Equal("Effects", renderer.sortingLayerName);
            Assert.Equal(7, renderer.sortingOrder);
        }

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
            EventSystem.Drag(piece.gameObject, Vector2.zero, new Vector2(5, 5), slot.gameObject);
        }

        [Fact]
        public void DoaHarianVersesInTheirSlotsCompleteTheRowAndAWrongSlotRefusesThem()
        {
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
            GameObject wrongFx = Engine.RegisterPrefab("FX/Wrong", Make("WrongFX", null, false));
            GameObject done = Node("Done", canvas.transform);
            done.SetActive(false);
            GameObject manager = Node("GameManager", canvas.transform);
            Wire(manager.AddComponent<GARRETRA.MiniGame.DoaHarian.GameManager>(), "_rows", new[] { row.transform },
                "_ali", manager.AddComponent<Animator>(), "_wrongEffect", wrongFx, "_completedPanel", done);
            canvas.SetActive(true);
            Engine.Frame();

            DragVerse(second, slots[0]);                       // wrong slot: refused, back on the pile
            Assert.Equal(pile.transform, second.transform.parent);
            Assert.Equal("WrongFX(Clone)", GameObject.Find("WrongFX(Clone)").name);

            DragVerse(first, slots[0]);
            DragVerse(second, slots[1]);
            Assert.Equal(slots[1].transform, second.transform.parent);
            Assert.True(first.GetComponent<PlayVerseManager>().transform.Find("Right").GetComponent<Image>().enabled);
            Assert.True(done.activeSelf);
            Assert.Equal(GARRETRA.MiniGame.DoaHarian.GameManager.DragState.Idle, GARRETRA.MiniGame.DoaHarian.GameManager.Instance.CurrentState);
        }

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
            Trace(letter.dots, 0, 1, 2);
            Assert.Equal(right, letter.answer.sprite);

            var other = Letter(right, wrong);
            Trace(other.dots, 0, 2, 1);
            Assert.Equal(wrong, other.answer.sprite);
        }

        private static Food MakeFood(string id, FoodType type, Transform parent)
        {
            return Wire(Node(id, parent, typeof(Image)).AddComponent<Food>(), "_id", id, "_sprite", Sprite.Blank(id), "_foodType", type);
        }

        [Fact]
        public void PilihMakan2CharacterEatsTheFoodItLikesAndRefusesAnother()
        {
            GameObject canvas = Canvas();
            Transform shelf = Node("Shelf", canvas.transform).transform;
            Food carrot = MakeFood("Wortel", FoodType.Sayuran, shelf), fish = MakeFood("Ikan", FoodType.Ikan, shelf);
            GameObject plate = Node("Piring", canvas.transform, typeof(FoodDropZone));
            Character rabbit = Asset<Character>("_id", "Kelinci", "_isPickyEater", true, "_characterSprite", Sprite.Blank("Kelinci"),
                "_preferredFoods", new[] { Asset<FoodData>("_id", "Wortel", "_foodType", FoodType.Sayuran) });
            Image look = Node("Kelinci", canvas.transform, typeof(Image)).GetComponent<Image>();
            Wire(Node("GameManager", canvas.transform).AddComponent<GARRETRA.MiniGame.PilihMakan2.GameManager>(),
                "_character", rabbit, "_plate", plate, "_characterImage", look);
            canvas.SetActive(true);
            Engine.Frame();

            EventSystem.Drag(fish.gameObject, Vector2.zero, Vector2.one, plate);
            Assert.Equal(shelf, fish.transform.parent);        // refused: back on the shelf
            EventSystem.Drag(carrot.gameObject, Vector2.zero, Vector2.one, plate);
            Assert.Equal(plate.transform, carrot.transform.parent);
            Engine.RunFor(0.5f);
            Assert.True(carrot == null);                      // eaten
            Assert.True(fish != null);
            Assert.Equal(1, shelf.childCount);                 // the placeholders are gone
        }
    }
}
