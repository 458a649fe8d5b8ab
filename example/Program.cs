// The host's part, done by Unity in the real game: loads the scene, runs frames, feeds input, prints the screen.
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Neolttwigi
{
    public static class Program
    {
        /// <summary>
        /// Example: "wait 0.5" runs round(0.5 × 60) = 30 frames of this length.
        /// </summary>
        const float frameTime = 1f / 60f; //초당 60프레임

        //Unity가 불러올 씬을 만든다
        public static GamePlay LoadScene()
        {
            // Marks every object of the previous scene destroyed and empties the engine's list, so
            // repeated calls, one per test, start from an empty scene and old references compare
            // equal to null.
            Engine.UnloadScene();
            // GameManager's Start runs only at the first Engine.Frame, so every field set below is
            // in place before it starts the game.
            new GameObject("GameManager").AddComponent<GameManager>();
            GamePlay gamePlay = Add<GamePlay>("GamePlay");
            gamePlay.player = Character("Player");
            gamePlay.npcPlayer = Character("NPC");
            gamePlay.jumpPowerSlider = Add<Slider>("JumpPowerSlider");
            gamePlay.neolttwigiAnimator = Add<Animator>("Neolttwigi");
            gamePlay.gameOverPanel = new GameObject("GameOverPanel");
            gamePlay.gameOverPanel.SetActive(false);
            gamePlay.inputTimerSign = new GameObject("InputTimerSign");
            gamePlay.gameTimerText = Add<TextMeshProUGUI>("GameTimerText");
            gamePlay.scoreText = Add<TextMeshProUGUI>("ScoreText");
            gamePlay.addedScoreText = Add<TextMeshProUGUI>("AddedScoreText");
            return gamePlay;
        }

        /// <summary>
        /// Each GameObject registers itself with the engine when it is created, so the component
        /// joins the frame loop at once.
        /// </summary>
        static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

        static PlayerController Character(string name)
        {
            PlayerController character = Add<PlayerController>(name);
            // Trigger reads this Animator through GetComponent, so a character without one would
            // fail there.
            character.gameObject.AddComponent<Animator>();
            return character;
        }

        public static void Main()
        {
            GamePlay game = LoadScene();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Only two-word lines such as "wait 1.5" or "space down" count; anything else is
                // skipped with no output.
                if (words.Length != 2)
                    continue;
                if (words[0] == "wait")
                {
                    // A time of zero or below runs no frames but still prints the screen.
                    for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0; i--)
                        Engine.Frame(frameTime);
                }
                else if (words[0] == "space" || words[0] == "mouse")
                {
                    // Any second word other than "down" releases the key, which GetKeyUp then
                    // reports for the one frame run below.
                    Input.SetKey(words[0] == "space" ? KeyCode.Space : KeyCode.Mouse0, words[1] == "down");
                    Engine.Frame(frameTime);
                }
                else
                    continue;
                Console.WriteLine(Screen(game));
            }
        }

        //화면에 보이는 것을 한 줄로
        static string Screen(GamePlay game)
        {
            string added = game.addedScoreText.gameObject.activeSelf ? game.addedScoreText.text : "";
            string sign = game.inputTimerSign.activeSelf ? "ON" : "off";
            string over = game.gameOverPanel.activeSelf ? " | GAME OVER" : "";
            return $"{game.gameTimerText.text} | 점수 {game.scoreText.text} {added} | 파워 {game.jumpPowerSlider.value:0} | 입력 신호 {sign} | 플레이어 {Trigger(game.player)} | NPC {Trigger(game.npcPlayer)}{over}";
        }

        public static string Trigger(PlayerController character) => character.GetComponent<Animator>().lastTrigger;
    }
}
