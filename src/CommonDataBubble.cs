/// <summary>
/// State of the bubble shooter shared by its scripts.
/// </summary>
public static class CommonDataBubble
{
    /// <summary>
    /// Starts at 1, while every other field here starts at its type's default of 0 or false until
    /// another script sets it.
    /// </summary>
    public static int level_number = 1;
    public static int current_game_type;
    /// <summary>
    /// After a shot lands on its board, CreateMesh turns that board with RoundedMoveLevel only when
    /// this value is 1.
    /// </summary>
    public static int current_game_addType;
    public static bool moveModeAlive;
    public static bool game_is_pause;
    public static bool game_is_end;
    public static bool isAdsShowed;
    public static bool menulayer_iscanplay;
    public static bool time_model_show;
    public static float current_Fraction;
    public static float max_Fraction;
    public static int current_bull_number;
    public static int current_level_add_coin;
    public static int Combo_number;
    public static int Combo_RewardBull;
    public static int current_game_time;
    public static int current_game_star;
}
