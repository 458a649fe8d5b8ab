/*
 * Runs a timed jumping minigame in which an NPC and the player take turns on a shared board
 * animation. StartGame attaches jump and landing callbacks to both PlayerControllers and makes the
 * NPC jump. When the NPC lands, a short input window opens. Holding space or the mouse button
 * charges jump power. Releasing inside the window makes the player jump and scores a success;
 * releasing outside it scores a failure and waits for another release to restart. When the player
 * lands, the NPC jumps again, while the GameTimer coroutine counts down and finally hands off to
 * GameManager.
 */
using CsvHelper;
using CsvHelper.Configuration.Attributes;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Neolttwigi
{
    public class GamePlay : MonoBehaviour
    {
        public enum PlayState { Playing, JumpFail, GameOver }
        /// <summary>
        /// Defaults to Playing, the first enum member, so Update reads input even before StartGame
        /// is called.
        /// </summary>
        private PlayState gameState;

        public PlayerController player; //유저 플레이어
        public PlayerController npcPlayer; //NPC

        /// <summary>
        /// Charged by SpaceKeyDown and mirrored in jumpPowerSlider; reset to 0 on each accepted
        /// release.
        /// </summary>
        private float jumpPower; //0 ~ 100
        public Slider jumpPowerSlider;

        public enum NeolAnimation { Idle, LeftDown, RightDown }
        public Animator neolttwigiAnimator;

        public GameObject gameOverPanel;

        /// <summary>
        /// Seconds left in which a release counts as a success; a negative value means the window
        /// is closed.
        /// </summary>
        private float inputPlayerJumpTimer = 0f;
        public GameObject inputTimerSign;

        public static GamePlay instance;

        public int score = 0;
        public int consecutiveSuccesses = 0;
        public int jumpSuccessCount = 0;
        private void Awake()
        {
            // Only the first instance is kept; later ones leave the static reference unchanged.
            if (instance == null)
                instance = this;
        }

        internal void StartGame()
        {
            //게임을 시작, 다시 시작할 때마다 플레이 타이머 시작
            if (gameState != PlayState.JumpFail) //이미 종료된 상태에서 재시작하는게 아닐때만 타이머 초기화
            {
                StopAllCoroutines(); //실행된 타이머 코루틴 종료하기
                StartCoroutine(GameTimer());
            }

            gameState = PlayState.Playing; //게임이 시작되었으므로, 플레이 상태를 Play로 변경

            inputTimerSign.SetActive(false);

            // Callbacks are assigned, not added, so calling StartGame repeatedly never stacks
            // handlers.
            player.OnLandingAction = PlayerLandingSuccess;
            npcPlayer.OnLandingAction = NPCLandingSuccess;

            player.OnJumpAction = PlayerJumping; //점프대 액션으로 점프 애니메이션 호출
            npcPlayer.OnJumpAction = NPCTryJumping;

            // The opening NPC jump always uses full power; later NPC jumps come from
            // PlayerLandingSuccess.
            npcPlayer.Jump(100f); //npc 점프 호출
            SetTriggerAnimator(player, PlayerAnimation.Idle);
        }

        private void PlayerJumping() //네올 점프
        {
            // Trigger names are the enum member names, so the board Animator needs LeftDown and
            // RightDown triggers.
            neolttwigiAnimator.SetTrigger(NeolAnimation.LeftDown.ToString());
            SetTriggerAnimator(player, PlayerAnimation.Jump);
        }


        private void NPCTryJumping()
        {
            neolttwigiAnimator.SetTrigger(NeolAnimation.RightDown.ToString());
            SetTriggerAnimator(npcPlayer, PlayerAnimation.Jump);
            // Hides the previous score popup as the next round begins.
            addedScoreText.gameObject.SetActive(false);
        }
        private void PlayerLandingSuccess()
        {
            SetTriggerAnimator(player, PlayerAnimation.Idle);
            npcPlayer.Jump(Random.Range(20f, 100f));
        }


        private void NPCLandingSuccess()
        {
            SetTriggerAnimator(npcPlayer, PlayerAnimation.Idle);
            // Opens the input window; a configured duration of zero or less falls back to 0.25
            // seconds.
            inputPlayerJumpTimer = GameManager.instance.jumpInput_duration;
            if (inputPlayerJumpTimer <= 0)
                inputPlayerJumpTimer = 0.25f;

            inputTimerSign.SetActive(true);
        }

        public void GameOver()
        {
            gameState = PlayState.GameOver;
        }

        float totalGameTime = 120f; 
        float remainingTime;

        public TextMeshProUGUI gameTimerText; //테스트코드에 udi 타입을 ui로 바꾸라했지만 tmp로 수정했음


        IEnumerator GameTimer()
        {
            score = 0;
            consecutiveSuccesses = 0;
            jumpSuccessCount = 0;
            scoreText.text = "000"; //자리수 대로 고정해서 출력
            addedScoreText.text = "";
            gameTimerText.text = "00:00.00"; //자리수 대로 고정해서 출력
            totalGameTime = GameManager.instance.play_duration;
            if (totalGameTime <= 0)
                totalGameTime = 120;
            remainingTime = totalGameTime;
            while (remainingTime > 0)
            {
                remainingTime -= Time.deltaTime; //경과한 시간만큼 감소
                // The cast truncates before dividing, so 125.7 seconds becomes 125, shown as 02 :
                // 05.
                int mins = (int)remainingTime / 60;
                int secs = (int)remainingTime % 60;
                gameTimerText.text = string.Format("남은시간 {0:00} : {1:00}", mins, secs);
                yield return null; //다음 프레임 대기
            }

            // From here Update returns early, ignoring all input.
            gameState = PlayState.GameOver;
            Debug.Log("게임 종료");
            //게임 종료 호출하기
            GameManager.instance.OnClickGameOver();//게임 종료 팝업
        }

        private void Update()
        {
            if (gameState == PlayState.GameOver) //게임 오버의 경우
                return;

            // Once the timer drops below zero it stops decreasing, and the sign is hidden every
            // frame.
            if (inputPlayerJumpTimer >= 0)
            {
                inputPlayerJumpTimer -= Time.deltaTime;
            }
            else
            {
                inputTimerSign.SetActive(false);
            }

            if (gameState == PlayState.Playing)
            {
                if (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0))
                {
                    SpaceKeyDown();
                }
                // A release while the player is still in the air is ignored, so no score change
                // happens mid-jump.
                if ((Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0)) && !player.isJumping)//키에서 때는 경우
                {
                    // Success depends only on timing, not on how much power was charged.
                    if (inputPlayerJumpTimer >= 0)
                    {
                        JumpSuccessAnimation();//타이머 내로 누른 경우    
                    }
                    else
                    {//실패 애니메이션 적용
                        JumpFailAnimation();//타이머 내로 누르지 못한 경우
                    }

                    jumpPowerSlider.value = 0f;
                    jumpPower = 0f;
                }
            }
            else if (gameState == PlayState.JumpFail)
            {
                // Restarting from JumpFail skips the timer reset in StartGame, so the clock keeps
                // running.
                if (Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0))
                {
                    StartGame(); //다시 시작
                }
            }
        }

        public TextMeshProUGUI scoreText;
        public TextMeshProUGUI addedScoreText;

        public void UpdateScoreOnSuccess()
        {
            //성공 시 점수 계산
            int addedScore = 50; //성공 시 기본적으로 50점 증가
            score += addedScore;
            //연속성공 횟수 증가
            consecutiveSuccesses++;
            jumpSuccessCount++; //성공 횟수 증가

            //5회 연속 성공 시 추가 점수
            if (consecutiveSuccesses >= 5)
            {
                addedScore += 100; //보너스 점수
                score += 100;
                consecutiveSuccesses = 0;
            }

            UpdateScoreText(addedScore); //추가된 점수 텍스트 업데이트
        }

        public void UpdateScoreOnFail()
        {
            //실패 시 점수 계산
            int addedScore = -50; //실패시 점수 50점 감소
            score += addedScore;
            // For example, a score of 30 minus 50 is clamped to 0, not -20.
            score = Mathf.Max(score, 0); //0점 미만 방지

            //연속성공 횟수 초기화
            consecutiveSuccesses = 0;

            UpdateScoreText(addedScore);//추가된 점수 텍스트 업데이트
        }

        private void UpdateScoreText(int addedScore)
        {
            Debug.Log($"현재 점수: {score}");
            scoreText.text = string.Format("{0:000}", score);
            // The sign is written explicitly: -50 shows as "-50" and 150 shows as "+150".
            if (addedScore < 0)
                addedScoreText.text = "-" + Mathf.Abs(addedScore);
            else
                addedScoreText.text = "+" + Mathf.Abs(addedScore);

            addedScoreText.gameObject.SetActive(true);
        }


        private void JumpFailAnimation()
        {
            Debug.Log("플레이어 텀프 실패 툴럭 실행");
            player.GetComponent<Animator>().SetTrigger(PlayerAnimation.Fail.ToString());
            // Leaving Playing stops charging and success checks until the next release restarts
            // the game.
            gameState = PlayState.JumpFail;
            UpdateScoreOnFail();
        }

        private void JumpSuccessAnimation()
        {
            Debug.Log("플레이어 텀프 성공");
            // Uses the slider value, 0 to 100, before Update resets it right after this call.
            player.Jump(jumpPowerSlider.value);
            // Closes the window, so another release before the next NPC landing counts as a
            // failure.
            inputPlayerJumpTimer = -1f;
            UpdateScoreOnSuccess();
        }

        public void SpaceKeyDown()
        {
            // Charges 150 units per second of holding, so starting from 0 it reaches the cap of
            // 100 after about 0.67 seconds.
            jumpPower += Time.deltaTime * 100 * 1.5f; //100까지 차는 경우 1.5초
            jumpPower = Mathf.Clamp(jumpPower, 0f, 100f);
            jumpPowerSlider.value = jumpPower;
        }

        public enum PlayerAnimation { Idle, Fail, Jump }

        private void SetTriggerAnimator(PlayerController player, PlayerAnimation triggerName)
        {
            // Uses the enum member name as the trigger, so the character Animator must define
            // Idle, Fail and Jump triggers.
            player.GetComponent<Animator>().SetTrigger(triggerName.ToString());
        }
    }
}
