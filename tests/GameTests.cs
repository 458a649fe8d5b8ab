/*
 * Drives the example scene through Engine.Frame at 60 frames per second and checks what it shows:
 * score and clock text, slider power, the input sign, animator triggers and the game-over panel.
 * The constructor builds a fresh scene for each test and runs one frame, so GameManager.Start
 * reads GameConfig.csv and starts the game. Helpers run frames until a condition holds, press and
 * release Space across two frames, or wait for the next input window, the span while
 * inputTimerSign is active.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Neolttwigi.Tests
{
    //엔진의 씬 하나를 같이 쓰므로 한 클래스에서 차례로 실행한다
    public class GameTests
    {
        const float frameTime = 1f / 60f;
        readonly GamePlay game;

        public GameTests()
        {
            game = Program.LoadScene();
            Engine.Frame(frameTime); //GameManager.Start가 게임을 시작
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame(frameTime);
        }

        //조건이 맞을 때까지 프레임을 돌리고 돈 프레임 수를 돌려준다
        static int RunUntil(Func<bool> condition)
        {
            int frames = 0;
            // The 10000-frame cap ends the loop when the condition never holds; the count returned
            // is then 10000.
            for (; !condition() && frames < 10000; frames++)
                Engine.Frame(frameTime);
            return frames;
        }

        //스페이스를 한 프레임 누르고 다음 프레임에 뗀다
        static void Press()
        {
            Input.SetKey(KeyCode.Space, true);
            Engine.Frame(frameTime);
            Input.SetKey(KeyCode.Space, false);
            Engine.Frame(frameTime);
        }

        //다음 입력 신호가 켜질 때까지
        static void NextWindow(GamePlay game)
        {
            // Waiting first for the sign to go off skips a window that is already open, so the
            // helper always reaches the start of a new one.
            RunUntil(() => !game.inputTimerSign.activeSelf);
            RunUntil(() => game.inputTimerSign.activeSelf);
        }

        void Succeed()
        {
            NextWindow(game);
            Press();
        }

        //입력 신호가 켜져 있는 프레임 수
        static int InputWindow(GamePlay game)
        {
            NextWindow(game);
            // The count runs from the sign turning on to turning off; 30 frames are 0.5 s.
            return RunUntil(() => !game.inputTimerSign.activeSelf);
        }

        [Fact]
        public void StartShowsZeroScoreConfiguredClockAndNpcFullPowerJump()
        {
            Assert.Equal("000", game.scoreText.text);
            Assert.Equal("남은시간 00 : 59", game.gameTimerText.text); //GameConfig.csv의 60초
            Assert.Equal("Jump", Program.Trigger(game.npcPlayer));
            // A power-100 jump takes about 60 frames: 0.5 s up at 5 per second against gravity 10,
            // then 0.5 s down.
            Assert.InRange(RunUntil(() => !game.npcPlayer.isJumping), 55, 65); //파워 100은 약 1초
        }

        [Theory]
        [InlineData(KeyCode.Space)]
        [InlineData(KeyCode.Mouse0)]
        public void HoldingChargesThePowerSliderUpTo100(KeyCode key)
        {
            Input.SetKey(key, true);
            Frames(30);
            // Example: 30 frames at 150 per second give 30 / 60 × 150 = 75.
            Assert.Equal(75f, game.jumpPowerSlider.value, 2); //초당 150
            Frames(30);
            // Another 30 frames would make 150, but the power stops at 100.
            Assert.Equal(100f, game.jumpPowerSlider.value);
            Input.SetKey(key, false);
            // Input state is static and outlives the scene, so the key is released here to keep it
            // from staying held into the next test.
            Engine.Frame(frameTime);
        }

        [Fact]
        public void ReleaseOnTimeJumpsWithThePowerScoresAndPassesTheTurn()
        {
            Input.SetKey(KeyCode.Space, true);
            // Space stays held while waiting for the window, so the power has reached its cap of
            // 100 by then; at 150 per second that takes about 40 frames.
            NextWindow(game);
            Input.SetKey(KeyCode.Space, false);
            Engine.Frame(frameTime);
            Assert.Equal("Jump", Program.Trigger(game.player));
            Assert.Equal("050", game.scoreText.text);
            Assert.Equal("+50", game.addedScoreText.text);

            Press(); //공중에서 뗀 것은 무시
            Assert.Equal("050", game.scoreText.text);
            Assert.InRange(RunUntil(() => !game.player.isJumping), 50, 65); //파워 100은 약 1초
            Assert.True(game.npcPlayer.isJumping);
        }

        [Fact]
        public void MissFailsAtZeroThenNextReleaseRestartsWithTheClockKept()
        {
            Frames(120); //NPC 착지 후 입력 시간이 지났다
            Press();
            Assert.Equal("Fail", Program.Trigger(game.player));
            Assert.Equal("000", game.scoreText.text); //0점 아래로 내려가지 않아도 -50 표시
            Assert.Equal("-50", game.addedScoreText.text);

            Frames(60);
            Assert.False(game.npcPlayer.isJumping); //멈춤
            Press();
            Assert.True(game.npcPlayer.isJumping);
            Assert.Equal("남은시간 00 : 56", game.gameTimerText.text); //멈춘 동안에도 시계는 간다
        }

        [Fact]
        public void FifthSuccessInARowScores150AndAMissResetsTheStreak()
        {
            for (int i = 0; i < 4; i++)
                Succeed();
            Press(); //신호가 꺼져 있을 때
            // Four successes give 200, and the miss takes 50 off, leaving 150.
            Assert.Equal("150", game.scoreText.text);

            Press(); //다시 시작, 점수는 그대로
            Succeed();
            Assert.Equal("+50", game.addedScoreText.text);
            Assert.Equal("200", game.scoreText.text);
            for (int i = 0; i < 4; i++)
                Succeed();
            Assert.Equal("+150", game.addedScoreText.text);
            // After the restart the streak starts over: the first success gives +50 for 200, three
            // more +50 bring it to 350, and the fifth in a row gives +150 for 500.
            Assert.Equal("500", game.scoreText.text);
        }

        [Fact]
        public void TimeUpShowsTheGameOverPanelAndIgnoresInput()
        {
            // 60 seconds of play at 60 frames per second is about 3600 frames.
            Assert.InRange(RunUntil(() => game.gameOverPanel.activeSelf), 3595, 3605);
            Press();
            // Once the game is over a press leaves the player on Idle, with no Jump or Fail.
            Assert.Equal("Idle", Program.Trigger(game.player));
        }

        [Fact]
        public void SettingsComeFromGameConfigAndFallBackWhenNotPositive()
        {
            Assert.InRange(InputWindow(game), 29, 32); //0.5초

            string path = Path.Combine(AppContext.BaseDirectory, "GameConfig.csv");
            string config = File.ReadAllText(path);
            // The file is overwritten with zeros; finally puts the original back so later tests
            // read the real settings.
            File.WriteAllText(path, "play_duration,jumpInput_duration\n0,0\n");
            try
            {
                // A new scene destroys the old objects, so its GameManager becomes the instance
                // and reads the zeroed file.
                GamePlay fallback = Program.LoadScene();
                Engine.Frame(frameTime);
                Assert.Equal("남은시간 01 : 59", fallback.gameTimerText.text); //120초
                Assert.InRange(InputWindow(fallback), 14, 17); //0.25초
            }
            finally
            {
                File.WriteAllText(path, config);
            }
        }
    }
}
