/// <summary>
/// Sprite names for MainMenuSprites; each member names a SpriteEx entry.
/// </summary>
public enum MainMenuSpritesEnum
{
    main_button,
    main_button_e,
    main_button_locked,
    main_button_menu,
    main_button_menu_day,
    main_button_menu_day_e,
    main_button_menu_e,
    mainmenu_diamond,
    mainmenu_diamond2,
    mainmenu_diamond2_red,
    mainmenu_diamond_red
}
