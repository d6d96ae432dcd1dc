/*
 * Pushes player progress to Google Play Games achievements and leaderboards, reading counters from
 * the GameDataManager singleton and picking entries by index in the fixed ID arrays. Every call to
 * GooglePlayManager is skipped unless GooglePlayConnection is connected, though some counters are
 * read first. Counter achievements receive the current total through SetStepsImmediate, and some
 * are unlocked once their steps reach the total. setPercentNumber is a separate Game Center path
 * that submits percentage progress.
 */
using UnityEngine;
using SA.Common.Pattern;
/// <summary>
/// 推送用户数据类
/// </summary>
public class PushUserData:Singleton<PushUserData>{

	/// <summary>
	/// google成就ID.
	/// </summary>
	public static string[] googleAchievementId = new string[]{"ACHIEVEMENT_ID_01","ACHIEVEMENT_ID_02",
		"ACHIEVEMENT_ID_03","ACHIEVEMENT_ID_04","ACHIEVEMENT_ID_05","ACHIEVEMENT_ID_06","ACHIEVEMENT_ID_07",
		"ACHIEVEMENT_ID_08","ACHIEVEMENT_ID_09","ACHIEVEMENT_ID_10","ACHIEVEMENT_ID_11","ACHIEVEMENT_ID_12",
		"ACHIEVEMENT_ID_13","ACHIEVEMENT_ID_14","ACHIEVEMENT_ID_15","ACHIEVEMENT_ID_16","ACHIEVEMENT_ID_17",
		"ACHIEVEMENT_ID_18","ACHIEVEMENT_ID_19","ACHIEVEMENT_ID_20","ACHIEVEMENT_ID_21","ACHIEVEMENT_ID_22",
		"ACHIEVEMENT_ID_23","ACHIEVEMENT_ID_24","ACHIEVEMENT_ID_25"};

	/// <summary>
	/// Leaderboards sends the level number to index 0 and the star total to index 1.
	/// </summary>
	public static string[] googleLoaderBoardId = new string[]{"LEADERBOARD_ID_01","LEADERBOARD_ID_02"};

	private float percent;
	public void PushLevelMessage(int increment){

        int CurrentNumber = Singleton<GameDataManager>.Instance.getLevelNumber();

		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		// Achievements 1 to 5 all get the same step count, the level number. Each one is unlocked
		// when its CurrentSteps equals its TotalSteps.
		for(int i=1;i<=5;i++){
			var achive = GooglePlayManager.Instance.GetAchievement(googleAchievementId[i]);
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.SetStepsImmediate(achive.Id,CurrentNumber);
			if(achive.CurrentSteps==achive.TotalSteps){
				GooglePlayManager.Instance.UnlockAchievementById(achive.Id);
			}
		}
	}

	public void PushStarMessage(int res){
	
		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		int starres =getStarNumber ();
		// Achievements 6 to 11 get the star total from getStarNumber, with the same unlock rule.
		for(int i=6;i<=11;i++){
			var achive = GooglePlayManager.Instance.GetAchievement(googleAchievementId[i]);
			GooglePlayManager.Instance.SetStepsImmediate(achive.Id,starres);
			if(achive.CurrentSteps==achive.TotalSteps){
				GooglePlayManager.Instance.UnlockAchievementById(achive.Id);
			}
		}
	}

	//设定当前进度值percent 
	private void setPercentNumber(int CurrentNumber,float TargetNumber,string NativeID){

		// Example: 30 of 120 gives 25, which is submitted as progress. At 100 or more, completion
		// is submitted only once, because the PlayerPrefs key named by NativeID is then set to 1.
		// A TargetNumber of 0 gives infinity or NaN, which fails the < 100 test and takes the
		// completion branch.
		percent = CurrentNumber*100f / TargetNumber;
		if(percent < 100.0f){

			GameCenterManager.SubmitAchievementNoCache(percent,NativeID);
		}else if(PlayerPrefs.GetInt(NativeID) == 0){
			
			PlayerPrefs.SetInt(NativeID,1);
			GameCenterManager.SubmitAchievementNoCache(100.0f,NativeID);
		}
	}
    /// <summary>
    /// return total star
    /// </summary>
    /// <returns></returns>
	private int getStarNumber(){
	
		// Sums stars over levels 1 to one past getLevelNumber(), capped at G.GameMaxLevel. A level
		// number of 9 sums levels 1 to 10.
		int CurrentNumber = Singleton<GameDataManager>.Instance.getLevelNumber()+1;  //游戏进度
		if(CurrentNumber>G.GameMaxLevel)CurrentNumber = G.GameMaxLevel;
		int starnumber=0;
		for(int i = 1; i <= CurrentNumber; i++ ){
			int hasStar = Singleton<GameDataManager>.Instance.getLevelStar(i); 
			starnumber+=hasStar;
		}

		return starnumber;
	}

	public void PushLevelStarMessage(){

		var star=0;
		
		star=Singleton<GameDataManager>.Instance.getLevelStar(15);
		// Only exactly three stars counts, and each of the six checked levels is passed on
		// separately.
		if(star==3){
			PushLevelStar2(15);
		}
		star=Singleton<GameDataManager>.Instance.getLevelStar(22);
		if(star==3){
			PushLevelStar2(22);
		}
		star=Singleton<GameDataManager>.Instance.getLevelStar(36);
		if(star==3){
			PushLevelStar2(36);
		}
		star=Singleton<GameDataManager>.Instance.getLevelStar(90);
		if(star==3){
			PushLevelStar2(90);
		}
		star=Singleton<GameDataManager>.Instance.getLevelStar(109);
		if(star==3){
			PushLevelStar2(109);
		}
		star=Singleton<GameDataManager>.Instance.getLevelStar(160);
		if(star==3){
			PushLevelStar2(160);
		}
    }

	private void PushLevelStar2(int LevelNumber){

		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		// Maps levels 15, 22, 36, 90, 109 and 160 to achievements 12 to 17; any other level
		// unlocks nothing.
		if(LevelNumber==15){
			GooglePlayManager.Instance.UnlockAchievementById(googleAchievementId[12]);
		}else if(LevelNumber==22){
			GooglePlayManager.Instance.UnlockAchievementById(googleAchievementId[13]);
		}else if(LevelNumber==36){
			GooglePlayManager.Instance.UnlockAchievementById(googleAchievementId[14]);
		}else if(LevelNumber==90){
			GooglePlayManager.Instance.UnlockAchievementById(googleAchievementId[15]);
		}else if(LevelNumber==109){
			GooglePlayManager.Instance.UnlockAchievementById(googleAchievementId[16]);
		}else if(LevelNumber==160){
			GooglePlayManager.Instance.UnlockAchievementById(googleAchievementId[17]);
		}
	}
	
	
	public void ShootRainbow(){

		int CurrentNumber = Singleton<GameDataManager> .Instance.getRainbowNumber ();

		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		// Achievements 18 to 24 only receive step counts in these methods and are not unlocked
		// here.
		GooglePlayManager.Instance.SetStepsImmediate(googleAchievementId[18],CurrentNumber);
	}
	public void ShootCleanBall(){
		
		int CurrentNumber = Singleton<GameDataManager> .Instance.getCleanNumber ();
		
		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		GooglePlayManager.Instance.SetStepsImmediate(googleAchievementId[19],CurrentNumber);
	}
	public void ClickExchangeButton(){
		int CurrentNumber = Singleton<GameDataManager> .Instance.getExchangeNumber ();
		
		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		GooglePlayManager.Instance.SetStepsImmediate(googleAchievementId[20],CurrentNumber);
		// Both exchange achievements get the same count, and the two shoot achievements below do
		// the same.
		GooglePlayManager.Instance.SetStepsImmediate(googleAchievementId[21],CurrentNumber);
	}
	
	public void ShootBubbles(){
		
		int CurrentNumber = Singleton<GameDataManager> .Instance.getShootNumber ();
		
		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		GooglePlayManager.Instance.SetStepsImmediate(googleAchievementId[22],CurrentNumber);
		GooglePlayManager.Instance.SetStepsImmediate(googleAchievementId[23],CurrentNumber);
	}
	
	public void RewardBubbles(){
		
		int CurrentNumber = Singleton<GameDataManager> .Instance.getBatterNumber ();
		
		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		GooglePlayManager.Instance.SetStepsImmediate(googleAchievementId[24],CurrentNumber);
	}
	
	
	public void Leaderboards(){

		int hasStar=0;
		// Stars are summed over levels 1 to CommonDataBubble.level_number.
		for(int i = 1; i <=  CommonDataBubble.level_number; i++ ){
			int star = Singleton<GameDataManager>.Instance.getLevelStar(i); 
			hasStar+=star;
		}
		if(GooglePlayConnection.State!=GPConnectionState.STATE_CONNECTED) return;
		GooglePlayManager.Instance.SubmitScoreById(googleLoaderBoardId[0],CommonDataBubble.level_number);
		GooglePlayManager.Instance.SubmitScoreById(googleLoaderBoardId[1],hasStar);
		
	}
	
}
