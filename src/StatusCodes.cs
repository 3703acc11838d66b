using UnityEngine;
									 
/// <summary>
/// Status code groups for interpreting the return value of the server.
/// </summary>
public class StatusCodes 
{
    // current status 
    public const int kStatusSTART           = -1;				///< start status

    // 
    // 10000 number group: normal process
    //

    public const int kStatusNormal          = 10000;			///< status of normal

    /// <summary>
    /// Non-normal codes in the 10000 group still show the error dialog in the request callbacks
    /// here, since those test only for kStatusNormal.
    /// </summary>
    public const int kStatusNoData          = 10001;			///< no data
    public const int kStatusNotChanged      = 10002;			///< no changes from last time
	
	//
	// 20000 few group: notification of the game dependent process
	//

    public const int kStatusMaintenance     = 20000;			///< inspecting
    /// <summary>
    /// The 20000 group covers maintenance, version and ban states that block normal play.
    /// </summary>
    public const int kStatusVersionUp       = 20001;			///< new version
    public const int kStatusNotAvailable    = 20002;			///< not available because the version is old
    public const int kStatusResourceDLNeed  = 20003;			///< asset update 
    public const int kStatusAccountBan      = 20004;			///< permanent banned accountr
	public const int kStatusVersionUpToStore= 20005;			///< new version update to new store
	
	
	//
	// 30000 form group error: Universal error
	//
    public const int kStatusNetworkError        = 30000;		///< network error
    public const int kStatusServerError         = 30001;		///< server side error
    public const int kStatusAuthError           = 30002;		///< authentication error
    public const int kStatusSessionError        = 30003;		///< session error abnormality
    public const int kStatusConsistencyError    = 30004;		///< Consistency

    public const int kStatusGemShortage             = 30100;	///< diamond shortage
    /// <summary>
    /// The limit is given as 9,999,999.
    /// </summary>
    public const int kStatusGemMax                  = 30101;	///< diamond is 9,999,999 or more
    public const int kStatusStaminaMax              = 30200;	///< already full AP
    public const int kStatusStaminaShortage         = 30201;	///< AP shortage
    public const int kStatusHisFriendMax            = 30300;	///< friends of the other party is full
    public const int kStatusYourFriendMax           = 30301;	///< friend your borough is full
    public const int kStatusAlreadyFriend           = 30302;	///< already friends
    public const int kStatusCutFriend               = 30303;	///< if there is a partner of the dangling
    public const int kStatusSentFrindRequest        = 30304;	///< friend applying for already content
    public const int kStatusReceivedFriendRequest   = 30305;	///< If in file that friends will apply
    public const int kStatusHisFriendRequestMax     = 30306;	///< application slot of the other party's is full
    public const int kStatusFriendRequestCancel     = 30307;	///< If there is already at the opposite top already cancel friend request
    public const int kStatusFoundNGWord             = 30400;	///< NG word is included in the string that you are trying to set, setting can not be
    public const int kStatusInputInvalidWord        = 30401;	///< Strings that you are trying to set contains characters that can not be set, setting can not be
    public const int kStatusInputInvalidLength      = 30402;	///< Number of characters or bytes of a character string that you are trying to set is out of range, setting can not be
    public const int kStatusPlayerNotFound          = 30500;	///<  player ID does not match or have been deleted player
    public const int kStatusYourPlayerId            = 30501;	///<  is the player ID of yourself
    public const int kStatusFriendNoneCharacter     = 30502;    ///<  even in supporting idol in friend data is not to
    public const int kStatusInvalidSerialCode       = 30600;	///< serial code that you entered is invalid
    public const int kStatusUsedSerialCode          = 30601;	///< serial code that you entered is already used
    public const int kStatusMaterialErrorCode       = 30700;	///< lack of material
    public const int kStatusMaterialMaxErrorCode    = 30701;	///< issues the full item, such as AP lifted up to the upper limit
    public const int kStatusCharacterExpandMax      = 30800;	///< closet extension has reached the limit
    public const int kStatusFriendExpandMax         = 30801;	///< The friends of your extension is reached the limit
    public const int kStatusDataTransAuthError      = 30900;	///< Data you entered password is not confirmed
    public const int kStatusDataTransPriodError     = 30901;	///< transfer has expired
    public const int kStatusIssuePassWordError      = 30902;	///< You have already issued a password and then transfer
    
    public const int kStatusInvalidInviteCode       = 31000;	///< invitation, which has entered the recommendation code is invalid
    

    public const int kStatusLimitedItemBuyed        = 31300;   ///< 制限付きの商品を複数購入しようとした

    public const int kStatusAlreadyEndedLive        = 32001;   ///< 終了済みのライブ

    /// <summary>
    /// 33000 and 33002 mean some presents were received; 33001 and 33003 mean none were.
    /// </summary>
    public const int kStatusAcceptPresentWearMax    = 33000; // 衣装の上限により、取得できなかったプレゼント（一部のプレゼントが取得できた場合）
    public const int kStatusAcceptPresentWearMaxAll = 33001; // 衣装の上限により、取得できなかったプレゼント（全てのプレゼントが取得できなかった場合）
    public const int kStatusAcceptPresentMax         = 33002; // プレゼントボックスの上限により、取得できなかったプレゼント（一部のプレゼントが取得できた場合）
    public const int kStatusAcceptPresentMaxAll      = 33003; // プレゼントボックスの上限により、取得できなかったプレゼント（全てのプレゼントが取得できなかった場合）

    /// <summary>
    /// Raised when the bonus date sent is earlier than the last bonus date and also not today.
    /// </summary>
    public const int kStatusOldSequence              = 34000; // 継続ボーナス処理で送られた今日お伝え予定の日付が、前回継続ボーナスの日付より前であるにもかかわらず、今日の日付とも一致していない場合に発生する

    public const int kStatusPreRegistration         = 35000;	///< たんプレ


    /// <summary>
    /// Stands for a temporary null reply from the server; its comment marks it as stored on the
    /// device.
    /// </summary>
    public const int kStatusServerReturnNull = 99999; // 一時的にサーバからnullがかえってくるケースに対応する状態番号（端末保存対象）

    /// <summary>
    /// The only negative error code; it sits outside every group above.
    /// </summary>
    public const int kStatusResultNull = -10010;
}
