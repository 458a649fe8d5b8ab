/*
 * Reads the play time and the jump input time, in seconds, from the first data row of
 * GameConfig.csv in the streaming-assets folder, then starts the game through GamePlay.instance; a
 * game-over click ends play and shows its panel. Awake runs as the component is added, Start at
 * the first frame.
 */
using CsvHelper;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Neolttwigi
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;

        public float play_duration; //플레이 시간 (초)
        public float jumpInput_duration; //입력 가능 시간 (초)

        private void Awake()
        {
            // After a scene unload the old instance compares equal to null, so the next scene's
            // GameManager takes its place.
            if (instance == null)
                instance = this;
        }

        private void Start()
        {
            //GameConfig.csv에서 설정 읽기
            using (StreamReader reader = new StreamReader(Path.Combine(Application.streamingAssetsPath, "GameConfig.csv")))
            using (CsvReader csv = new CsvReader(reader, CultureInfo.InvariantCulture))
            {
                csv.Read();
                csv.ReadHeader();
                csv.Read();
                play_duration = csv.GetField<float>("play_duration");
                jumpInput_duration = csv.GetField<float>("jumpInput_duration");
            }

            GamePlay.instance.StartGame(); //게임 시작
        }

        public void OnClickGameOver()
        {
            //게임 종료 팝업
            GamePlay.instance.GameOver();
            GamePlay.instance.gameOverPanel.SetActive(true);
        }
    }
}
