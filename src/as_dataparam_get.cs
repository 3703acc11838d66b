/// <summary>
/// Plain data classes with public fields, where each constructor resets every field it assigns:
/// strings to string.Empty, numbers to zero, and arrays and nested objects to null. The classes
/// nest into trees, so a reader walks from a container down to its members. CAsGetWearList,
/// CAsSellWear and CAsSynthWear hold CAsWear and CAsWearSet arrays, each CAsWear holds a
/// CAsWearStatus, and CAsMstWear reaches colour resources through CAsMstWearResource. No class here
/// has behaviour or validates values, so ranges and consistency depend entirely on whoever fills
/// the fields. Code reading an array or nested object must check for null first, since a fresh
/// instance never allocates one.
/// </summary>
public class CAsGetNowPlayerStatusAll
{
    public string name;
    public string usr_nickname_id_first;
    public string usr_nickname_id_last;
    /// <summary>
    /// Both nickname arrays start null rather than empty, so a fresh instance has no list to
    /// iterate. The selected ids in usr_nickname_id_first and usr_nickname_id_last are separate
    /// strings, and nothing here checks that they appear in these lists.
    /// </summary>
    public CAsNickname[] nickname_first_list;
    public CAsNickname[] nickname_last_list;
    public string comment;
    public int stone_num;
    public int free_stone_num;
    public int coin_num;
    public int wear_ticket_num;
    public int wear_ticket_gold_num;
    public int acce_ticket_num;
    public int drink_num;
    public int max_friend;
    public string usr_character_id_main;
    public string invitation_code;
    public int invitee;
    public int max_common_closet;
    /// <summary>
    /// Prefecture and landmark ids are held as int arrays that start null; their lengths are
    /// independent and nothing here pairs them by index.
    /// </summary>
    public int[] mst_prefecture_id;
    public int[] mst_landmark_id;
    public int tutorial_flag;

    public CAsGetNowPlayerStatusAll()
    {
        // Strings start as string.Empty rather than the language default null, so string methods
        // can be called on an unfilled instance without a null check; every other field here gets
        // the value it would have had anyway.
        name = string.Empty;
        usr_nickname_id_first = string.Empty;
        usr_nickname_id_last = string.Empty;
        nickname_first_list = null;
        nickname_last_list = null;
        comment = string.Empty;
        stone_num = 0;
        free_stone_num = 0;
        coin_num = 0;
        wear_ticket_num = 0;
        wear_ticket_gold_num = 0;
        acce_ticket_num = 0;
        drink_num = 0;
        max_friend = 0;
        usr_character_id_main = string.Empty;
        invitation_code = string.Empty;
        invitee = 0;
        max_common_closet = 0;
        mst_prefecture_id = null;
        mst_landmark_id = null;
        tutorial_flag = 0;
    }
}

public class CAsGetOpenMusicList
{
    public int mst_music_id;
    public int mst_style_id;
    public int mst_rhythm_difficulty_id;
    public int best_mst_play_rank_id;
    public int full_combo_flag;
    public int best_score;
    public int stamina;

    public CAsGetOpenMusicList()
    {
        mst_music_id = 0;
        mst_style_id = 0;
        mst_rhythm_difficulty_id = 0;
        best_mst_play_rank_id = 0;
        full_combo_flag = 0;
        best_score = 0;
        stamina = 0;
    }
}

public class CAsGetPresentBox
{
    public string usr_present_id;
    public string name;
    public int mst_reward_type_id;
    public int obj_id;
    public int num;
    public int opened;
    public int mst_wear_color_id;
    public string message;
    public int resource_id;
    public string sprite_name;
    /// <summary>
    /// The constructor never assigns this field, so an unfilled instance holds default(DateTime),
    /// which is DateTime.MinValue, not the current time.
    /// </summary>
    public System.DateTime receive_limit_datetime;

    public CAsGetPresentBox()
    {
        usr_present_id = string.Empty;
        name = string.Empty;
        mst_reward_type_id = 0;
        obj_id = 0;
        num = 0;
        opened = 0;
        mst_wear_color_id = 0;
        message = string.Empty;
        resource_id = 0;
        sprite_name = string.Empty;
    }
}
public class CAsGetStoneSaleList
{
    public string mst_stone_store_id;
    public int resource_id;
    public string sprite_name;
    public string product_id;
    /// <summary>
    /// buy_num and buy_limit are independent counters starting at 0; nothing in this class compares
    /// them.
    /// </summary>
    public int buy_num;
    public int buy_limit;

    public CAsGetStoneSaleList()
    {
        mst_stone_store_id = string.Empty;
        resource_id = 0;
        sprite_name = string.Empty;
        product_id = string.Empty;
        buy_num = 0;
        buy_limit = 0;
    }
}

public class CAsGetStoryList
{
    /// <summary>
    /// Both arrays start null. The event list and story list are not linked by index here, and a
    /// CAsStory carries no event id of its own.
    /// </summary>
    public CAsStoryEvent[] story_event_list;
    public CAsStory[] story_list;

    public CAsGetStoryList()
    {
        story_event_list = null;
        story_list = null;
    }
}

public class CAsGetTarget
{
    public string name;
    public int move_scene;

    public CAsGetTarget()
    {
        name = string.Empty;
        move_scene = 0;
    }
}

public class CAsGetWearList
{
    public CAsWear[] wear_list;
    public CAsWearSet[] wear_set_list;

    public CAsGetWearList()
    {
        wear_list = null;
        wear_set_list = null;
    }
}

public class CAsGetWearSetFavorite
{
    public int mst_character_id;
    /// <summary>
    /// Starts null, so a favorite entry can exist for a character with no wear set attached.
    /// </summary>
    public CAsWearSet wear_set_favorite;

    public CAsGetWearSetFavorite()
    {
        mst_character_id = 0;
        wear_set_favorite = null;
    }
}

public class CAsGetWearSetFavoriteAll
{
    public CAsWear[] wear_list;
    /// <summary>
    /// The wears come as one flat array beside the favorites. Each CAsGetWearSetFavorite pairs a
    /// character id with one CAsWearSet, whose usr_wear_id_list refers to wears by id rather than
    /// holding CAsWear objects.
    /// </summary>
    public CAsGetWearSetFavorite[] wear_set_favorite_list;

    public CAsGetWearSetFavoriteAll()
    {
        wear_list = null;
        wear_set_favorite_list = null;
    }
}

public class CAsHealStamina
{
    /// <summary>
    /// The stone, free stone and drink counts sit next to stamina, all starting at 0; this class
    /// only carries them and does no arithmetic between them.
    /// </summary>
    public int stone_num;
    public int free_stone_num;
    public int drink_num;
    public int stamina;

    public CAsHealStamina()
    {
        stone_num = 0;
        free_stone_num = 0;
        drink_num = 0;
        stamina = 0;
    }
}

public class CAsLastLive
{
    public string usr_character_id;
    public int mst_music_id;
    public int mst_style_id;
    public int mst_rhythm_difficulty_id;
    /// <summary>
    /// The four twinkle gauge values and ss_place_id have the same names and types as in
    /// CAsStartLive; nothing here copies one class into the other.
    /// </summary>
    public int twinkle_gauge_magnify;
    public int twinkle_gauge_min;
    public int twinkle_gauge_max;
    public int twinkle_gauge_change;
    public int ss_place_id;
    public int mst_event_id;

    public CAsLastLive()
    {
        usr_character_id = string.Empty;
        mst_music_id = 0;
        mst_style_id = 0;
        mst_rhythm_difficulty_id = 0;
        twinkle_gauge_magnify = 0;
        twinkle_gauge_min = 0;
        twinkle_gauge_max = 0;
        twinkle_gauge_change = 0;
        ss_place_id = 0;
        mst_event_id = 0;
    }
}

public class CAsLiveGetItem
{
    public int mst_reward_type_id;
	public int mst_reward_production_type_id;
    public int obj_id;
    public int mst_wear_color_id;
    public int resource_id;
    public string sprite_name;
    public int num;

    public CAsLiveGetItem()
    {
        mst_reward_type_id = 0;
        mst_reward_production_type_id = 0;
        obj_id = 0;
        mst_wear_color_id = 0;
        resource_id = 0;
        sprite_name = string.Empty;
        num = 0;
    }
}

public class CAsLiveSpot
{
    public string name;
    public string place_name;
    /// <summary>
    /// Coordinates default to 0d, so an unfilled spot reads as latitude 0, longitude 0, which is a
    /// real position on the globe rather than a missing value. Longitude is declared before
    /// latitude.
    /// </summary>
    public double longitude;
    public double latitude;

    public CAsLiveSpot()
    {
        name = string.Empty;
        place_name = string.Empty;
        longitude = 0d;
        latitude = 0d;
    }
}

public class CAsLoginBonusData
{
    public int mst_login_bonus_id;
    public int login_bonus_type;
    public int special_flag;
    public string description;
    public int sort_no;
    /// <summary>
    /// Each colour component is a plain int with no range check, so any int value passes through
    /// unchanged.
    /// </summary>
    public int color_red;
    public int color_green;
    public int color_blue;
    public int resource_id;
    public string sprite_name;
    public int login_day;
    /// <summary>
    /// Per-day items come as an array and the completion item as a single object; both are null
    /// until filled.
    /// </summary>
    public CAsGetBonusItem[] login_bonus_item;
    public CAsGetBonusItem complete_item;
    /// <summary>
    /// start_datetime and finish_datetime are left out of the constructor and so hold
    /// DateTime.MinValue; nothing here checks that finish comes after start.
    /// </summary>
    public System.DateTime start_datetime;
    public System.DateTime finish_datetime;

    public CAsLoginBonusData()
    {
        mst_login_bonus_id = 0;
        login_bonus_type = 0;
        special_flag = 0;
        description = string.Empty;
        sort_no = 0;
        color_red = 0;
        color_green = 0;
        color_blue = 0;
        resource_id = 0;
        sprite_name = string.Empty;
        login_day = 0;
        login_bonus_item = null;
        complete_item = null;
    }
}

public class CAsMstWear
{
    public int mst_wear_id;
    public int catalog_no;
    public string name;
    public string read_name;
    /// <summary>
    /// Resources nest three levels: each CAsMstWearResource carries a mst_character_id and an array
    /// of CAsMstWearColorResource, and each of those pairs a mst_wear_color_id with an int array of
    /// resource ids.
    /// </summary>
    public CAsMstWearResource[] wear_resource_list;
    public int mst_wear_part_id;
    /// <summary>
    /// Held as a plain int; this class does no bit extraction on it.
    /// </summary>
    public int accessory_mst_wear_part_id_bits;
    public string description;
    public CAsWearIcon[] icon;
    public CAsMstWearReaction[] wear_reaction_list;
    public int mst_wear_rarity_id;
    public int mst_skill_id;
    public int mst_genre_id;
    public int vocal_notes_adjust;
    public int rhythm_notes_adjust;
    public int dance_notes_adjust;
    public int influence_notes_adjust;
    public string skill_name;
    public int skill_level;
    public int experience;
    /// <summary>
    /// An array of character id strings, unlike the single usr_character_id string in CAsWear and
    /// CAsWearSet.
    /// </summary>
    public string[] usr_character_id;
    public int[] wear_color_list;
    public int possess_flag;

    public CAsMstWear()
    {
        mst_wear_id = 0;
        catalog_no = 0;
        name = string.Empty;
        read_name = string.Empty;
        wear_resource_list = null;
        mst_wear_part_id = 0;
        accessory_mst_wear_part_id_bits = 0;
        description = string.Empty;
        icon = null;
        wear_reaction_list = null;
        mst_wear_rarity_id = 0;
        mst_skill_id = 0;
        mst_genre_id = 0;
        vocal_notes_adjust = 0;
        rhythm_notes_adjust = 0;
        dance_notes_adjust = 0;
        influence_notes_adjust = 0;
        skill_name = string.Empty;
        skill_level = 0;
        experience = 0;
        usr_character_id = null;
        wear_color_list = null;
        possess_flag = 0;
    }
}

public class CAsMstWearColorResource
{
    public int mst_wear_color_id;
    /// <summary>
    /// Unlike the scalar resource_id fields elsewhere, this one is an int array, null until filled.
    /// </summary>
    public int[] resource_id;

    public CAsMstWearColorResource()
    {
        mst_wear_color_id = 0;
        resource_id = null;
    }
}

public class CAsMstWearReaction
{
    public int mst_character_id;
    /// <summary>
    /// Reaction values are an int array with no fixed length enforced here.
    /// </summary>
    public int[] value;

    public CAsMstWearReaction()
    {
        mst_character_id = 0;
        value = null;
    }
}

public class CAsMstWearResource
{
    public int mst_character_id;
    public CAsMstWearColorResource[] wear_color_resource;

    public CAsMstWearResource()
    {
        mst_character_id = 0;
        wear_color_resource = null;
    }
}

public class CAsNickname
{
    public string usr_nickname_id;
    public string nickname;

    public CAsNickname()
    {
        usr_nickname_id = string.Empty;
        nickname = string.Empty;
    }
}

public class CAsPrologue
{
    public int mst_story_id;
    public int mst_story_category_id;
    public string title;
    /// <summary>
    /// sub_no is a string, not a number, here and in CAsStory, so sorting by it compares text: "10"
    /// sorts before "9".
    /// </summary>
    public string sub_no;
    public string subtitle;
    public int total_word_num;
    public int script_resource_id;
    public int script_word_resource_id;

    public CAsPrologue()
    {
        mst_story_id = 0;
        mst_story_category_id = 0;
        title = string.Empty;
        sub_no = string.Empty;
        subtitle = string.Empty;
        total_word_num = 0;
        script_resource_id = 0;
        script_word_resource_id = 0;
    }
}

public class CAsSellWear
{
    public int coin_num;
    public CAsWear[] wear_list;
    public CAsWearSet[] wear_set_list;

    public CAsSellWear()
    {
        coin_num = 0;
        wear_list = null;
        wear_set_list = null;
    }
}

public class CAsServerStatus
{
    public int app_version;
    public int timeout;
    public string url;

    public CAsServerStatus()
    {
        app_version = 0;
        timeout = 0;
        url = string.Empty;
    }
}

public class CAsSetMainCharacter
{
    public string usr_character_id;
    public int mst_class_id;

    public CAsSetMainCharacter()
    {
        usr_character_id = string.Empty;
        mst_class_id = 0;
    }
}

public class CAsStartLive
{
    public string log_live_id;
    public int twinkle_gauge_magnify;
    public int twinkle_gauge_min;
    public int twinkle_gauge_max;
    public int twinkle_gauge_change;
    public int seed;
    public int ss_place_id;

    public CAsStartLive()
    {
        log_live_id = string.Empty;
        twinkle_gauge_magnify = 0;
        twinkle_gauge_min = 0;
        twinkle_gauge_max = 0;
        twinkle_gauge_change = 0;
        seed = 0;
        ss_place_id = 0;
    }
}

public class CAsStartTraining
{
    public string log_training_id;

    public CAsStartTraining()
    {
        log_training_id = string.Empty;
    }
}

public class CAsStory
{
    public int mst_story_id;
    public int mst_story_category_id;
    public int mst_character_id;
    public int mst_class_id;
    public string title;
    public string category_title;
    public string sub_no;
    public string subtitle;
    public int total_word_num;
    public int status;

    public CAsStory()
    {
        mst_story_id = 0;
        mst_story_category_id = 0;
        mst_character_id = 0;
        mst_class_id = 0;
        title = string.Empty;
        category_title = string.Empty;
        sub_no = string.Empty;
        subtitle = string.Empty;
        total_word_num = 0;
        status = 0;
    }
}

public class CAsStoryEvent
{
    public int mst_event_id;
    public string name;

    public CAsStoryEvent()
    {
        mst_event_id = 0;
        name = string.Empty;
    }
}

public class CAsStoryParam
{

}

public class CAsSynthState
{
    public string usr_wear_id;
    public int mst_wear_id;
    public string name;
    /// <summary>
    /// Before and after states are separate references, both null until filled, so comparing them
    /// needs both checked.
    /// </summary>
    public CAsWearStatus before_wear_status;
    public CAsWearStatus after_wear_status;

    public CAsSynthState()
    {
        usr_wear_id = string.Empty;
        mst_wear_id = 0;
        name = string.Empty;
        before_wear_status = null;
        after_wear_status = null;
    }
}

public class CAsSynthWear
{
    public int coin_num;
    public int synth_flg;
    public int next_experience;
    /// <summary>
    /// after_synth_state starts null. The wear_list and wear_set_list beside it are separate
    /// arrays, also null until filled.
    /// </summary>
    public CAsSynthState after_synth_state;
    public CAsWear[] wear_list;
    public CAsWearSet[] wear_set_list;

    public CAsSynthWear()
    {
        coin_num = 0;
        synth_flg = 0;
        next_experience = 0;
        after_synth_state = null;
        wear_list = null;
        wear_set_list = null;
    }
}

public class CAsTransitionPassword
{
    public int voice_download_flag;
    public string password;

    public CAsTransitionPassword()
    {
        voice_download_flag = 0;
        password = string.Empty;
    }
}

public class CAsTutorial
{
    public int tutorial_flag;

    public CAsTutorial()
    {
        tutorial_flag = 0;
    }
}

public class CAsWear
{
    public string usr_wear_id;
    public string usr_character_id;
    public int mst_wear_id;
    public int mst_wear_color_id;
    public int mst_wear_part_id;
    public int mst_wear_rarity_id;
    /// <summary>
    /// Starts null, so reading wear_status.level on a fresh CAsWear throws NullReferenceException.
    /// CAsWear's own skill_level is a separate field from wear_status.skill_level.
    /// </summary>
    public CAsWearStatus wear_status;
    public int max_base_up;
    public int experience;
    public int max_experience;
    public int skill_level;
    public int limit_break_num;
    public int lock_state;
    public int coin;
    public int stone_crumb;

    public CAsWear()
    {
        usr_wear_id = string.Empty;
        usr_character_id = string.Empty;
        mst_wear_id = 0;
        mst_wear_color_id = 0;
        mst_wear_part_id = 0;
        mst_wear_rarity_id = 0;
        wear_status = null;
        max_base_up = 0;
        experience = 0;
        max_experience = 0;
        skill_level = 0;
        limit_break_num = 0;
        lock_state = 0;
        coin = 0;
        stone_crumb = 0;
    }
}

public class CAsWearIcon
{
    public int resource_id;
    public string sprite_name;

    public CAsWearIcon()
    {
        resource_id = 0;
        sprite_name = string.Empty;
    }
}

public class CAsWearSet
{
    public string usr_wear_set_id;
    public string usr_character_id;
    public int num;
    public string name;
    public int favorite_state;
    /// <summary>
    /// Wears in a set are listed by string id of the same type as CAsWear.usr_wear_id, not as
    /// CAsWear objects. The array starts null and its length is not tied to num.
    /// </summary>
    public string[] usr_wear_id_list;

    public CAsWearSet()
    {
        usr_wear_set_id = string.Empty;
        usr_character_id = string.Empty;
        num = 0;
        name = string.Empty;
        favorite_state = 0;
        usr_wear_id_list = null;
    }
}

/// <summary>
/// Shared shape for CAsWear.wear_status and for the before and after states in CAsSynthState; every
/// field starts at 0.
/// </summary>
public class CAsWearStatus
{
    public int level;
    public int skill_level;
    public int base_up;
    public int vocal_notes;
    public int rhythm_notes;
    public int dance_notes;
    public int influence_notes;

    public CAsWearStatus()
    {
        level = 0;
        skill_level = 0;
        base_up = 0;
        vocal_notes = 0;
        rhythm_notes = 0;
        dance_notes = 0;
        influence_notes = 0;
    }
}
