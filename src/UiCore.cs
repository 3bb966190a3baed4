/// <summary>
/// Enumerates UI screens, property kinds, message buttons, menu button actions, reward kinds and
/// button parameter types, all with implicit sequential values.
/// </summary>
public enum UIViewType
{
    Title,
    Playing,
    Coin,
    Gem,
    Energy,
    Request,
    Character,
    Character_info,
    Component,
    Draw_comp,
    Component_info,
    Collection,
    Collection_info,
    Gift,
    Mail,
    Invite,
    Achievement,
    Option,
    Stage_select,
    Stage_info,
    Item_select,
    Pause,
    Result_clear,
    Result,
    Draw_booster,
    Draw_booster_result,
    Popup,
    Title_Main,
    Resume,
    App_Quit,
    Connecting,
    Energy_request,
    Terms,
    Title_login,
    Title_splash,
    Gift_draw,
    Confirm,
    Dialog,
    Tell,
    Resurrect,
    Wing,
    Equipments,
    Equipment_info,
    Draw_equ,
    Skills,
    Skill_info,
    In_game,
    Lvl_popup,
    Init,
    Loading,
    Temp,
    /// <summary>
    /// None is not the default value: it is 51, while default(UIViewType) is Title (0), and
    /// inserting members above it would shift its number.
    /// </summary>
    None,
    MailPopup,
    Draw_equ_result,
    Picture_popup,
    Gem_promote,
}

/// <summary>
/// invalid is first, so an unset UIPropertyType reads as invalid.
/// </summary>
public enum UIPropertyType
{
    invalid,
    debug,
}

public enum MessageViewBtnType
{
    Mail,
    DailyMission,
}

//view btns
public enum MenuBtnType
{
    /// <summary>
    /// Values count up from to_coins = 0; the blank line does not restart numbering, so
    /// confirm_positive continues at 53.
    /// </summary>
    to_coins,
    to_gems,
    to_mail,
    to_energy,
    to_option,
    to_invite,
    to_gift,
    to_stage_select,
    to_achievement,
    to_character,
    to_components,
    to_stage_info,
    stage_confirm,
    select_GA,
    select_item,
    draw_booster,
    purchase_item,
    stage_start,
    game_pause,
    game_boost,
    game_wings,
    game_resume,
    game_restart,
    game_quit,
    to_result,
    to_title_from_game,
    pop_view,
    purchase_upgrade,
    start_draw_booster,
    select_char,
    select_char_info,
    unlock_char,
    select_next_char,
    select_prev_char,
    lv_char,
    unlock_char_comp,
    lv_char_comp,
    game_resume_countdown,
    lv_comp,
    select_comp,
    to_collection,
    to_collection_info,
    to_comp_info,
    to_draw_comp,
    start_draw_comp,
    app_quit,
    energy_request,
    login,
    terms,
    logout,
    unregister,
    gift_draw,
    to_gift_draw,

    confirm_positive,
    confirm_negative,
    confirm_positive_condition,
    confirm_dialog,
    to_tell,
    send_all,
    receive_all,
    lv_equ,
    select_equ,
    to_equ_info,
    to_draw_equ,
    start_draw_equ,
    lv_skill,
    to_equ,
    to_skill,
    to_skill_info,
    about,
    guest_login,
    stop_draw_booster_spinner,
    unselect_equ,
    customer_service,
    community_page,
    facebook_login,
    facebook_logout,
    privacy_policy,
    more_apps,
    offer,
    facebook_login_and_post,
    to_title_from_game_try,
    /// <summary>
    /// None is 82 here, not 0, so a default MenuBtnType is to_coins rather than None.
    /// </summary>
    None,
    to_propeller,
}

#pragma warning disable 0043

/// <summary>
/// None is first, so it is 0 and equals default(RewardType).
/// </summary>
public enum RewardType
{
    None,
    Gem,
    Gold,
    Life,
    Gift,
};

#pragma warning restore 0043

/// <summary>
/// The leading underscore keeps these member names from clashing with the C# keywords float, int,
/// bool and string.
/// </summary>
public enum MenuBtnPrmType
{
    _float,
    _int,
    _bool,
    _string,
}
