/*
 * Checks small standalone scripts by building each in the test engine, stepping frames, then
 * comparing transforms, UI sizes, log lines or opened URLs with values worked out from the
 * scripts' timings and layout constants. Run steps whole frames so timed tweens land on fixed
 * frame counts. Near allows a small distance on positions, and Angle folds Euler angles into
 * -180..180 so 360 and 0 compare equal.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace GARRETRA.Tests
{
    /// <summary>The loose scripts: tween samples, object rotator, text formatter, lorem cutter.</summary>
    public class LooseScriptsTests : EngineTest
    {
        private static void Near(Vector3 expected, Vector3 actual)
        {
            // Passes when the two points are less than 0.05 apart, and reports both values on
            // failure.
            Assert.True((expected - actual).magnitude < 0.05f, "expected " + expected + " got " + actual);
        }

        /// <summary>Whole frames for so many seconds (RunFor may run one more frame, as float time adds up).</summary>
        private static void Run(float seconds)
        {
            // Rounds seconds / FrameStep to a whole frame count, so a given duration always runs
            // the same number of frames.
            for (int i = Mathf.RoundToInt(seconds / Time.FrameStep); i > 0; i--) Engine.Frame();
        }

        /// <summary>
        /// Shifts by 180, wraps into 0..360, shifts back: 350 gives 530, then 170, then -10; 360
        /// gives 540, then 180, then 0.
        /// </summary>
        private static float Angle(float degrees) { return Mathf.Repeat(degrees + 180f, 360f) - 180f; }

        [Fact]
        public void BasicsMovesBothCubesRelativelyAsAYoyo()
        {
            GameObject go = Make("Basics", null, false);
            go.SetActive(false);
            Transform a = Make("CubeA", null, false).transform, b = Make("CubeB", null, false).transform;
            a.position = new Vector3(1, 0, 0);
            b.position = new Vector3(0, 1, 0);
            var basics = go.AddComponent<Basics>();
            basics.cubeA = a;
            basics.cubeB = b;
            go.SetActive(true);

            // The tween runs 1 s out and 1 s back: at 1 s both cubes sit offset by (-2, 2, 0), and
            // at 2 s they are back at their starting points.
            Run(1f);
            Near(new Vector3(-1, 2, 0), a.position);
            Near(new Vector3(-2, 3, 0), b.position);
            Run(1f);
            Near(new Vector3(1, 0, 0), a.position);
            Near(new Vector3(0, 1, 0), b.position);
            Run(0.5f);
            Assert.True(a.position.x < 0.5f);   // loops forever
        }

        [Fact]
        public void SequenceMovesRotatesAndScalesThenYoyosBackFourTimes()
        {
            GameObject go = Make("Sequences", null, false);
            go.SetActive(false);
            Transform target = Make("Cube", null, false).transform;
            go.AddComponent<Sequences>().target = target;
            go.SetActive(true);

            Run(1f);
            Assert.Equal(2f, target.position.y, 1);                 // appended move
            Assert.Equal(135f, target.eulerAngles.y, 0);            // joined rotation
            Assert.Equal(1f, target.localScale.y, 1);               // appended scale not begun
            Assert.Equal(3f, target.position.x, 1);                 // inserted 2 s move, eased, half way
            Run(1f);
            Near(new Vector3(4, 2, 0), target.position);
            Assert.Equal(0.2f, target.localScale.y, 1);
            Run(2f);                                       // second loop plays it backwards
            Near(Vector3.zero, target.position);
            Assert.Equal(1f, target.localScale.y, 1);
            Assert.Equal(0f, Angle(target.eulerAngles.y), 0);
            Run(5f);                                       // 4 loops of 2 s, then done
            Near(Vector3.zero, target.position);
        }

        [Fact]
        public void DragTurnsTheObjectAndItSnapsBackWhenRotatedObjectHides()
        {
            GameObject shown = Make("Model", null, false);
            GameObject go = Make("Rotator", null, false);
            go.SetActive(false);
            go.AddComponent<ObjectRotator>().RotatedObject = shown;
            go.SetActive(true);

            foreach (float x in new[] { 600f, 492f })
            {
                // Mouse and touch are set to the same point so either input path sees the same
                // drag; two frames give a 108 px move to the left.
                Input.SetMouse(new Vector3(x, 300), true);
                Input.SetTouches(new Touch { position = new Vector2(x, 300) });
                Engine.Frame();
            }
            // 108 px left on a 1280 px wide screen: 108 / 180 * 20000 / 1280 degrees around z.
            Assert.Equal(9.375f, go.transform.localEulerAngles.z, 3);

            shown.SetActive(false);
            Engine.Frame();
            // Hiding the rotated object returns the rotation to zero within one frame.
            Assert.Equal(0f, Angle(go.transform.localEulerAngles.z), 2);
        }

        [Fact]
        public void ButtonFillsTheBubbleWithRandomTextAndSizesItsBackground()
        {
            GameObject bubble = Make("Bubble");
            Image background = Make("Background", bubble.transform).AddComponent<Image>();
            GameObject label = Make("Label", bubble.transform);
            label.SetActive(false);
            var formatter = label.AddComponent<TextFormatter>();
            formatter.Background = background;
            label.SetActive(true);
            GameObject buttonGo = Make("Random");
            buttonGo.SetActive(false);
            var setter = buttonGo.AddComponent<RandomTextSetter>();
            setter.Button = buttonGo.AddComponent<Button>();
            setter.TextFormatter = formatter;
            buttonGo.SetActive(true);
            Engine.Frame();

            EventSystem.Click(buttonGo);
            string text = label.GetComponent<Text>().text;
            // The random text is 5 to 19 words of 1 to 7 letters, each followed by a space.
            Assert.Matches("^([A-Za-z]{1,7} ){5,19}$", text);
            // 14 px font: 7 px a letter, 14 px a line, inside 24 + 19 and 15 + 15 px margins.
            Assert.Equal(43f + Mathf.Min(text.Length * 7f, 360f), background.rectTransform.rect.width, 2);

            formatter.Text = "Halo dunia";
            // "Halo dunia" has 10 characters: 10 × 7 = 70 px plus the 43 px margin, on one 14 px
            // line plus the 30 px margin.
            Assert.Equal(43f + 70f, background.rectTransform.rect.width, 2);
            Assert.Equal(30f + 14f, background.rectTransform.rect.height, 2);
            formatter.Text = string.Concat(System.Linq.Enumerable.Repeat("kata ", 30));
            // 30 × "kata " is 150 characters (1050 px), capped at 360; a 360 px line holds ten
            // 5-character words, so the text wraps into 3 lines.
            Assert.Equal(403f, background.rectTransform.rect.width, 2);   // capped at MaxTextWidth, wrapped
            Assert.Equal(30f + 3 * 14f, background.rectTransform.rect.height, 2);
        }

        [Fact]
        public void LoremCutterLogsTheUniqueLowerCaseWords()
        {
            GameObject go = Make("Lorem", null, false);
            go.SetActive(false);
            go.AddComponent<LoremCutter>().Text = "Lorem ipsum dolor,\nlorem  sit. Ipsum amet.";
            go.SetActive(true);
            Engine.Frame();

            // The expected output is lower-cased, has punctuation dropped, keeps each word once in
            // first-seen order, and quotes each word followed by ", ".
            Assert.True(Logged("\"lorem\", \"ipsum\", \"dolor\", \"sit\", \"amet\", "));
        }
    
        [Fact]
        public void OutsideAppLaunchesAnInstalledAppElseOpensItsStorePage()
        {
            // While the package is listed as installed, the call starts an activity and opens no
            // URL.
            AndroidJavaObject.InstalledPackages.Add("com.agatelevelup.garretra");
            GARRETRA.Experimental.OutsideAppCaller.LaunchStandaloneAR();
            Assert.True(Logged(".startActivity"));
            Assert.Empty(Application.OpenedUrls);

            AndroidJavaObject.InstalledPackages.Clear();
            // Clearing the log makes the next Logged check see only the second call's output,
            // which must open the store page instead.
            lock (Debug.Lines) Debug.Lines.Clear();
            GARRETRA.Experimental.OutsideAppCaller.LaunchStandaloneAR();
            Assert.False(Logged(".startActivity"));
            Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.agatelevelup.garretra" }, Application.OpenedUrls);
        }
    }
}
