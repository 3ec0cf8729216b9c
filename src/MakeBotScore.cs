/*
 * Writes randomized bot score lists for each level: it loads level data from Resources in enum
 * order, shuffles ranks 1 to 9, turns each rank into a score near that level's third-star score,
 * and writes the nine scores, comma-joined, to a file per level. Run RandomOverwite to regenerate
 * them all.
 */
using UnityEngine;
using System.IO;

public class MakeBotScore : MonoBehaviour {
  private const float X = 15f; //"%"
  private const float Y = 5f; //"+%"
  private const float Z = 5f; //"+%"

  // 총 9개를 만들어 낸다.
  // 1) star3 점수 대비 (X - Y * rank) ± Z% 범위의 점수 생성.
  // 2) 결과를 5로 나눠 패턴을 일정하게 만듦.
  private int GetScore(int thirdStarScore, int rank) {
    // The percentage is 100 + 15 − 5·rank plus an offset in [−5, 6]. For example, a thirdStarScore
    // of 1000 with rank 1 and a random draw of 5 gives 110%, so 1100, which rounding to a multiple
    // of 5 keeps at 1100.
    float score = thirdStarScore * (100 + (X - Y * rank + (-Z + Random.Range(0f, Z*2f+1))))/100;
    return Mathf.RoundToInt(score/5)*5;
  } 

  public void RandomOverwite() {
    TextAsset levelData = null;
    string levelDataPath = string.Empty;

    int star3 = 0;

    LevelNumber level = LevelNumber.LEVEL_1;

    // The loop walks LevelNumber upward from LEVEL_1 and stops at the first level whose asset does
    // not load.
    while ((levelData = Open((levelDataPath = Path.Combine("Data/Levels", level.ToString())))) != null) {
      LevelRawData data = JsonUtility.FromJson<LevelRawData>(levelData.text);

      star3  = data.thirdStar;

      // random shuffle 
      int[] randomShffle = new int[9] {1, 2, 3, 4, 5, 6, 7, 8, 9};

      // 값이 중복되지 않는 순차적인 번호에서 random 하게 shuffle
      for (var t = 0; t < randomShffle.Length; t++ ) {
        int tmp1 = randomShffle[t];
        // The integer Range excludes its maximum, so r stays within [t, 8] and each order of the
        // ranks is equally likely.
        int r = UnityEngine.Random.Range(t, randomShffle.Length);
        randomShffle[t] = randomShffle[r];
        randomShffle[r] = tmp1;
      }

      string integerSequenceString = string.Empty;

      // rank 1~9 생성 
      for (int index = 0; index < randomShffle.Length; index++) {
         if (index != 0) {
          integerSequenceString += "," ;
         }

        // 점수열 작성.
        integerSequenceString += GetScore(star3, randomShffle[index]);
      }

      // FileMode.Create replaces any existing file for this level.
      using (var json = new FileStream(Path.Combine("Assets/Resources/Data/Scores", level.ToString() + ".json"), FileMode.Create)) {
        using (var streamWriter = new StreamWriter(json)) {
          streamWriter.Write(integerSequenceString);
        }
      }
     
      level++;
    }
  } 

  private TextAsset Open(string assetPath) {
    return Resources.Load<TextAsset>(assetPath);   
  }
}
