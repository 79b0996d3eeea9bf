/*
 * Builds the .NET MAUI views that the GUI reuses, so labels, icons, cards, banners, alerts, round
 * images, avatars and popup buttons share one look. Every method is static, keeps no state, and
 * returns a newly built view on each call, so callers can change the result freely and may call
 * the methods in any order. Several methods build on others: the banner, the text alert and the
 * popup button start from the base label, and the icon alert starts from the icon factory. Most
 * sizes come from constants on Dimensions. The banner and the text alert choose black or white
 * text from the brightness of their background colour.
 */
namespace BraceGUI;

using Microsoft.Maui.Controls.Shapes;

/// <summary>
/// Static factory class; since it has no fields, one call cannot affect another.
/// </summary>
public static class GuiUtils
{
    /// <summary>
    /// Returns a label with white text on a transparent background, the shared FONT_SIZE, vertical
    /// centring and start alignment. The bold and italic flags only set FontAttributes, and
    /// autoScaling is not read in this method. Callers such as CreateBanner and CreateAlert change
    /// text, size, alignment and colour afterwards.
    /// </summary>
    public static Label CreateBaseLabel(bool bold = false, bool italic = false, bool autoScaling=false)
    {
        Label lbl = new Label {TextColor = Color.FromArgb("#FFFFFF"),BackgroundColor=Colors.Transparent, FontSize = Dimensions.FONT_SIZE, VerticalTextAlignment = TextAlignment.Center,HorizontalTextAlignment=TextAlignment.Start};
        // The three checks run in order and each later one overwrites the earlier ones. For
        // bold=true and italic=false only the first check applies, so the label is Bold.
        if (bold) lbl.FontAttributes = FontAttributes.Bold;
        if (italic) lbl.FontAttributes = FontAttributes.Italic;
        // This check must stay last. When both flags are true, the line above has just replaced
        // Bold with Italic, and only this line combines the two flags as Bold | Italic.
        if(bold && italic) lbl.FontAttributes = FontAttributes.Bold | FontAttributes.Italic;

        return lbl;
    }


    /// <summary>
    /// Maps a BraceIcons value to a glyph image source built at the given size. The caller can
    /// recolour it afterwards, as the icon alert does, because each call returns a new object.
    /// </summary>
    public static FontImageSource CreateIcon(BraceVisualConcept.BraceIcons icon, int fontSize)
    {
        // These defaults apply to every icon before the chain below runs: the FA_Regular family,
        // the glyph set here, white colour, the requested size, and scaling with the system font
        // size setting. A BraceIcons value that no branch matches is returned with exactly these
        // defaults.
        FontImageSource imgSrc = new FontImageSource()
        {
            FontFamily = "FA_Regular",
            Glyph = "\uF004",
            Color = Color.FromArgb("#ffffff"),
            Size = fontSize,
            FontAutoScalingEnabled = true
        };
        // Each branch overrides the glyph and, where it assigns one, the font family. The first
        // branch whose value equals icon wins, and the rest are skipped.
        if (icon == BraceVisualConcept.BraceIcons.fa_angellist)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF25B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_angles_left)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF100";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_angles_right)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF101";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_angle_left)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF104";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_angle_right)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF105";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_arrows_down_to_people)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE4B9";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_arrow_right_arrow_left)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF0EC";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_arrow_trend_down)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE097";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_at)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF0AC";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_award)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF559";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_ban)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF05E";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_bars)
        {
            // Branches like this one assign only Glyph, so the icon keeps the FA_Regular family
            // from the initializer. Adding an FA_Solid line here would change which font renders
            // the same code point.
            imgSrc.Glyph = "\uF0C9";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_bar_chart)
        {
            imgSrc.Glyph = "\uE0E3";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_book)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF02D";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_brain)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF5DC";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_bullseye)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF140";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_bus)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF207";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_cake_candles)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF1FD";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_calculator)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF1EC";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_calendar)
        {
            imgSrc.Glyph = "\uF133";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_calendar_check_o)
        {
            imgSrc.Glyph = "\uF274";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_caret_left)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF0D9";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_caret_right)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF0DA";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_cart_arrow_down)
        {
            imgSrc.Glyph = "\uF218";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_cart_plus)
        {
            imgSrc.Glyph = "\uF217";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_champagne_glasses)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF79F";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_check)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF00C";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_check_square_o)
        {
            // fa_check_square_o and fa_check_square use the same code point. They differ only in
            // family: this branch keeps FA_Regular, and the next branch switches to FA_Solid. The
            // pairs fa_square_o and fa_square, and fa_hand_peace_o and fa_hand_peace, follow the
            // same pattern.
            imgSrc.Glyph = "\uF14A";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_check_square)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF14A";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_circle)
        {
            imgSrc.Glyph = "\uF111";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_circle_dot)
        {
            imgSrc.Glyph = "\uF192";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_clipboard_user)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF7F3";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_clock_o)
        {
            imgSrc.Glyph = "\uF017";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_cloud_bolt)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF76C";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_clover)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE139";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_code_fork)
        {
            imgSrc.Glyph = "\uE13B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_crosshairs)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF05B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_dice)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF522";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_dumbbell)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF44B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_edit)
        {
            imgSrc.Glyph = "\uF044";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_eye_slash)
        {
            imgSrc.Glyph = "\uF070";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_meh_o)
        {
            imgSrc.Glyph = "\uF11A";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_face_sad_cry)
        {
            imgSrc.Glyph = "\uF5B3";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_fast_backward)
        {
            imgSrc.Glyph = "\uF049";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_fast_forward)
        {
            imgSrc.Glyph = "\uF050";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_file_text_o)
        {
            imgSrc.Glyph = "\uF15C";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_gamepad)
        {
            imgSrc.Glyph = "\uF11B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_gavel)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF0E3";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_graduation_cap)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF19D";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_group)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF500";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_gun)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE19B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_person_circle_xmark)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE543";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_arrow_trend_up)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE098";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_handshake)
        {
            imgSrc.Glyph = "\uF2B5";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_hand_paper_o)
        {
            imgSrc.Glyph = "\uF256";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_hand_peace_o)
        {
            // fa_hand_peace_o keeps FA_Regular. The fa_hand_peace branch below uses the same code
            // point but renders it from FA_Solid.
            imgSrc.Glyph = "\uF25B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_hand_peace)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF25B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_heart)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF004";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_heart_circle_check)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE4FD";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_history)
        {
            imgSrc.Glyph = "\uF1DA";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_home)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF015";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_hourglass)
        {
            imgSrc.Glyph = "\uF254";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_hourglass_1)
        {
            imgSrc.Glyph = "\uF251";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_hourglass_2)
        {
            imgSrc.Glyph = "\uF252";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_hourglass_3)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF253";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_house_tsunami)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE515";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_image)
        {
            imgSrc.Glyph = "\uF03E";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_info_circle)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF05A";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_key)
        {
            imgSrc.Glyph = "\uF084";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_line_chart)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF201";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_list_alt)
        {
            imgSrc.Glyph = "\uF022";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_list_ul)
        {
            imgSrc.Glyph = "\uF0CA";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_mars)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF222";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_face_meh)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF11A";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_meteor)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF753";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_newspaper_o)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF1EA";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_pen_to_square)
        {
            imgSrc.Glyph = "\uF044";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_people_line)
        {
            imgSrc.Glyph = "\uE534";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_person_cane)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE53C";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_plane)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF072";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_refresh)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF021";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_road)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF018";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_rotate)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF2F1";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_route)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF4D7";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_ruler_combined)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF546";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_ruler_vertical)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF548";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_scale_balanced)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF24E";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_shield)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF3ED";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_shuffle)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF074";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_shuttle_space)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF197";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_sign_out)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF2F5";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_sitemap)
        {
            imgSrc.Glyph = "\uF0E8";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_slideshare)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE533";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_soccer_ball_o)
        {
            imgSrc.Glyph = "\uF1E3";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_sort_numeric_asc)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF163";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_spider)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF717";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_square_o)
        {
            // The regular and solid square variants share one code point and are told apart only
            // by the family set in the next branch.
            imgSrc.Glyph = "\uF0C8";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_square)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF0C8";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_step_backward)
        {
            imgSrc.Glyph = "\uF048";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_step_forward)
        {
            imgSrc.Glyph = "\uF051";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_thumbs_down)
        {
            imgSrc.Glyph = "\uF165";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_thumbs_o_up)
        {
            imgSrc.Glyph = "\uF164";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_thumb_tack)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF08D";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_thumbtack)
        {
            imgSrc.Glyph = "\uF08D";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_trash)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF1F8";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_trash_o)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF1F8";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_triangle_exclamation)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF071";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_trophy)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF091";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_user)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF007";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_users_line)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE592";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_user_check)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF4FC";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_user_clock)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF4FD";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_user_lock)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF502";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_user_md)
        {
            imgSrc.Glyph = "\uF0F0";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_user_plus)
        {
            imgSrc.Glyph = "\uF234";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_user_xmark)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF235";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_venus)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF221";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_weight_hanging)
        {
            imgSrc.Glyph = "\uF5CD";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_youtube_play)
        {
            // This is the only branch that selects the FA_Brands family. Any other icon from that
            // family needs its own FontFamily line, because the default is FA_Regular.
            imgSrc.FontFamily = "FA_Brands";
            imgSrc.Glyph = "\uF167";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_earth_europe)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF7A2";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_arrow_right_from_bracket)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF08B";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_arrows_left_right_to_line)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uE4BA";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_arrow_right_to_bracket)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF090";
        } else if (icon == BraceVisualConcept.BraceIcons.fa_e)
        {
            imgSrc.FontFamily = "FA_Solid";
            imgSrc.Glyph = "\uF045";
        }
        
        // The same instance that was configured above is returned, whether or not any branch
        // matched.
        return imgSrc;
    }

    /// <summary>
    /// Returns a card container with no stroke, a fixed background colour, the CARD_VIEW_PADDING on
    /// all four sides and rounded corners. The caller places its own content inside.
    /// </summary>
    public static Border CreateCardView()
    {
        Border bo = new Border() {StrokeThickness = 0, Background = Color.FromArgb("#404040") };
        bo.Padding = new Thickness(Dimensions.CARD_VIEW_PADDING);

        // The rounded outline comes from a RoundRectangle stroke shape with
        // CARD_VIEW_CORNER_RADIUS on every corner. Because StrokeThickness is 0, the shape only
        // clips the background and draws no border line.
        bo.StrokeShape = new RoundRectangle()
        {
            CornerRadius = new CornerRadius(Dimensions.CARD_VIEW_CORNER_RADIUS)
        };

        return bo;
    }

    /// <summary>
    /// Returns a rounded, fixed-height strip in the given hex colour with bold, centred,
    /// single-line text. The text colour is chosen for contrast with that background.
    /// </summary>
    public static Border CreateBanner(string text, string color)
    {
        // Starts from the bold base label, then overrides its alignment and size for the banner.
        // This method sets the alignment itself and does not rely on the base label's default
        // start alignment.
        Label lbl = CreateBaseLabel(true);
        lbl.Text = text;
        lbl.VerticalTextAlignment = TextAlignment.Center;
        lbl.HorizontalTextAlignment = TextAlignment.Center;
        lbl.FontSize = Dimensions.BANNER_FONT_SIZE;
        // MaxLines = 1 keeps long text to a single line, so it cannot grow past the fixed
        // BANNER_HEIGHT set below.
        lbl.MaxLines = 1;
        lbl.FontAutoScalingEnabled = true;
        // Contrast rule: a background whose luminosity is above 0.5 gets black text, and anything
        // at or below 0.5 gets white. For example, "#FFFFFF" gives 1.0 and black text, "#000000"
        // gives 0 and white text, and "#808080" gives about 0.502 and black text.
        Color col = Color.FromArgb(color);
        if (col.GetLuminosity() > 0.5f)
        {
            col = Colors.Black;
        }else{
            col = Colors.White;
        }
        lbl.TextColor = col;

        // The colour string is parsed again here for the background, so the text and the
        // background are both derived from the same input.
        Border bo = new Border() {StrokeThickness = 0, Background = Color.FromArgb(color) };
        // Horizontal padding is BANNER_PADDING and vertical padding is 0, so the text height
        // inside the banner is set by BANNER_HEIGHT alone.
        bo.Padding = new Thickness(Dimensions.BANNER_PADDING,0);

        bo.StrokeShape = new RoundRectangle()
        {
            CornerRadius = new CornerRadius(Dimensions.BANNER_CORNER_RADIUS)
        };

        // The width is capped at BANNER_MAX_WIDTH while the height is fixed. Inside a wider
        // layout, the banner does not stretch past the cap.
        bo.MaximumWidthRequest = Dimensions.BANNER_MAX_WIDTH;

        bo.HeightRequest = Dimensions.BANNER_HEIGHT;

        bo.Content = lbl;

        return bo;
    }

    /// <summary>
    /// Returns a pill-shaped alert showing bold, centred text on the given hex colour. It uses the
    /// same black-or-white contrast rule as CreateBanner.
    /// </summary>
    public static Border CreateAlert(string text, string color)
    {
        Label lbl = CreateBaseLabel(true);
        // A fixed size of 11 replaces the base label's FONT_SIZE, so this alert does not follow
        // the Dimensions font constant.
        lbl.FontSize = 11;
        lbl.Text = text;
        lbl.VerticalTextAlignment = TextAlignment.Center;
        lbl.HorizontalTextAlignment = TextAlignment.Center;
        // The label is given the same background colour as the border, so no transparent gap shows
        // between the text and the rounded edge.
        lbl.BackgroundColor = Color.FromArgb(color);
        
        // Above 0.5 luminosity the text is black, otherwise white. This is the same threshold as
        // the banner, so a given colour gets the same text colour in both views.
        Color col = Color.FromArgb(color);
        if (col.GetLuminosity() > 0.5f)
        {
            col = Colors.Black;
        }else{
            col = Colors.White;
        }
        lbl.TextColor = col;

        Border bo = new Border() {StrokeThickness = 0, Background = Color.FromArgb(color) };
        // A corner radius of 40 on every corner, combined with the fixed ALERT_HEIGHT, gives the
        // rounded pill outline. No padding is set, so the label fills the border.
        bo.StrokeShape = new RoundRectangle()
        {
            CornerRadius = new CornerRadius(40,40,40,40)
        };

        bo.HeightRequest = Dimensions.ALERT_HEIGHT;

        bo.Content = lbl;

        return bo;
    }

    /// <summary>
    /// Icon-only overload of CreateAlert. It shows a 40-unit glyph in iconColor on a rounded,
    /// shadowed backGround, with the same height as the text alert.
    /// </summary>
    public static Border CreateAlert(BraceVisualConcept.BraceIcons icon, string iconColor, string backGround)
    {
        Image img = new Image();
        // CreateIcon always returns a FontImageSource, so the cast on the next line finds that
        // type and can recolour the glyph. The icon factory's default white is replaced by
        // iconColor.
        img.Source = CreateIcon(icon, 40);
        ((FontImageSource)img.Source).Color = Color.FromArgb(iconColor);

        Border bo = new Border() {StrokeThickness = 0, Background = Color.FromArgb(backGround) };
        // The shadow is a black brush offset 10 right and 10 down, with radius 40 and opacity 0.8.
        // The text alert has no shadow, so only this overload looks raised.
        bo.Shadow = new Shadow()
        {
            Brush = Color.FromArgb("#000"),
            Offset = new Point(10, 10),
            Radius = 40,
            Opacity = 0.8f
        };
        bo.StrokeShape = new RoundRectangle()
        {
            CornerRadius = new CornerRadius(40, 40, 40, 40)
        };

        bo.HeightRequest = Dimensions.ALERT_HEIGHT;

        // Padding of 10 on every side keeps the glyph away from the rounded edge.
        bo.Padding = new Thickness(10);

        bo.Content = img;

        return bo;
    }

    /// <summary>
    /// Returns a square Border of the given size, clipped to a circle with a white stroke, holding
    /// an image of the same size. The inner Image is also returned through the out parameter, so
    /// the caller can swap its Source later without searching the border's content.
    /// </summary>
    public static Border CreateRoundImage(double size, ImageSource source, int strokeThickness, out Image image)
    {
        Border border = new Border();
        border.HeightRequest = size;
        border.WidthRequest = size;
        border.StrokeThickness = strokeThickness;
        border.Stroke = Color.FromArgb("#ffffff");
        border.Margin = new Thickness(0);
        // A corner radius of half the size makes the rounded rectangle a circle when width and
        // height are equal. For example, size 80 gives radius 40 on each corner.
        border.StrokeShape = new RoundRectangle()
        {
            CornerRadius = new CornerRadius(size/2, size/2, size/2, size/2)
        };

        Image img = new Image();
        img.HeightRequest = size;
        img.WidthRequest = size;
        img.VerticalOptions = LayoutOptions.Center;
        img.HorizontalOptions = LayoutOptions.Center;
        img.Source = source;
        // AspectFit scales the whole image to fit inside the size-by-size box without cropping. A
        // non-square source therefore leaves empty space on two sides inside the circle.
        img.Aspect = Aspect.AspectFit;
        // The out parameter and the border's Content refer to the same Image instance.
        image = img;

        border.Content = image;

        return border;
    }

    /// <summary>
    /// Returns a CommunityToolkit AvatarView of the given size with a transparent background, a
    /// white border of strokeThickness and the given image source. Its CornerRadius is set to size
    /// itself, not to half of it.
    /// </summary>
    public static CommunityToolkit.Maui.Views.AvatarView CreateAvatarView(int size, ImageSource source, int strokeThickness)
    {
        return new CommunityToolkit.Maui.Views.AvatarView()
        {
            HeightRequest = size,
            WidthRequest = size,
            BackgroundColor = Colors.Transparent,
            BorderWidth = strokeThickness,
            BorderColor = Color.FromArgb("#ffffff"),
            CornerRadius = (size),
            ImageSource = source,
            
        };
    }

    /// <summary>
    /// Turns raw image bytes into an ImageSource using the CommunityToolkit converter, passing null
    /// as the culture. It creates a new converter on every call.
    /// </summary>
    public static ImageSource GetImageSourceFromByteArray(byte[] img)
    {
        return new CommunityToolkit.Maui.Converters.ByteArrayToImageSourceConverter().ConvertFrom(img, null);
    }

    /// <summary>
    /// Returns a rounded, full-width button-like container around a bold, centred label. The label
    /// comes back through the out parameter, so the caller supplies the text and can change it
    /// later.
    /// </summary>
    public static Border CreatePopupButton(out Label lbl)
    {
        // The label's text is not set here, so the button stays empty until the caller fills in
        // the out label.
        lbl = CreateBaseLabel(true);
        lbl.VerticalTextAlignment = TextAlignment.Center;
        lbl.HorizontalTextAlignment = TextAlignment.Center;
        

        Border bo = new Border() {StrokeThickness = 0, Background = Color.FromArgb("#404040") };
        // Horizontal and vertical padding come from separate Dimensions constants, so the button's
        // width and height margins can be adjusted independently.
        bo.Padding = new Thickness(Dimensions.POPUP_BUTTON_HORIZONTAL_PADDING,Dimensions.POPUP_BUTTON_VERTICAL_PADDING);

        // A corner radius of 30 on every corner rounds the button. The button uses the same
        // background colour as the card view.
        bo.StrokeShape = new RoundRectangle()
        {
            CornerRadius = new CornerRadius(30)
        };

        // Fill makes the button stretch across the width its parent offers, not just the width of
        // its text.
        bo.HorizontalOptions = LayoutOptions.Fill;

        bo.Content = lbl;

        return bo;
    }
}
