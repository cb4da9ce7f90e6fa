/// <summary>
/// Builds padded level and stage names from numeric ids. Level ids pad to three digits, so 7 gives
/// "Level_007" and 42 gives "Level_042". Each stage covers ten levels: level 23 gives (23-1)/10+1 =
/// 3, named "Stage_03". Stage names always get one leading zero, so stage 12 would read
/// "Stage_012".
/// </summary>
public class ExtraManager : Singleton<ExtraManager> {

  public const string levelAllias = "Level_";
  public const string stageAllias = "Stage_";

  public string GetShortLevelStrById(int levelId) {
    return (levelId < 10) ? "0" + levelId : levelId.ToString();
  }

  public string GetLevelNameById(int levelId) {
    return levelAllias + GetLevelIdStrById(levelId);
  }

  public string GetLevelIdStrById(int levelId) {
    if (levelId < 10) {
      return "00" + levelId;
    } else if (levelId < 100) {
      return "0" + levelId;
    } else {
      return levelId.ToString();
    }
  }

  public string GetStageNameById(int stageId) {
    return $"{stageAllias}0{stageId}";
  }

  public string GetStageNameByLevelId(int levelId) {
    return stageAllias + GetStageIdStrByLevelId(levelId);
  }

  public string GetStageIdStrByLevelId(int levelId) {
    return "0" + GetStageIdByLevelId(levelId);
  }

  public int GetStageIdByLevelId(int levelId) {
    return (levelId - 1) / 10 + 1;
  }
}
