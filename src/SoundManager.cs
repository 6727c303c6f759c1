/*
 * Keeps a single persistent audio hub: Awake keeps the first instance across scene loads, exposes
 * it through the static instance, and destroys any later copy. Three AudioSource fields split
 * playback. fxSource plays short clips looked up by name in clipFx, musicSource plays clips passed
 * in by callers, and musicBackGround is handled by its own methods. PauseFxAndMusic records which
 * of fxSource and musicSource were playing so that PlayFxAndMusic restarts only those, leaving
 * background music alone. ChangeMusicEn fills a set of public string fields according to the
 * current Lean Localization language.
 */
using Lean.Localization;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake; later copies never replace it.
    /// </summary>
    public static SoundManager instance;
    public AudioSource musicSource;
    public AudioSource fxSource;
    public AudioSource musicBackGround;
    /// <summary>
    /// PlayFxSound searches this list by exact clip name. If two clips share a name, the earliest
    /// entry wins.
    /// </summary>
    public List<AudioClip> clipFx;
    //----------Multilanguange en -----------
    [HideInInspector]
    public string BM_MO_KHOA_BAI_HOC;
    [HideInInspector]
    public string XEM_KQHT;
    [HideInInspector]
    public string DANG_KY_KH;
    [HideInInspector]
    public string NHAP_SDT;
    [HideInInspector]
    public string COLLECT_4STICKER;
    [HideInInspector]
    public string KHOA_BAI_HOC;
    [HideInInspector]
    public string CHON_STICKER_YT;
    [HideInInspector]
    public string BM_MO_KHOA;
    [HideInInspector]
    public string SIEU_TAP_STICKER;
    [HideInInspector]
    public string HOC_NHANH_QUA;
    [HideInInspector]
    public string KIEN_TRI_HOC;
    [HideInInspector]
    public string DOC_TO_RO_RANG;
    [HideInInspector]
    public string KE_HOACH_HOC_TAP;
    [HideInInspector]
    public string NHO_BM_QUAY_VIDEO;
    [HideInInspector]
    public string MAT_KET_NOI;
    [HideInInspector]
    public string BM_CAI_DAT_QUYEN;
    [HideInInspector]
    public string MO_STICKER;
    [HideInInspector]
    public string CON_HOAN_THANH_3_BH;
    [HideInInspector]
    public string NHAP_SO_DT;

    /// <summary>
    /// Among the languages named in ChangeMusicEn, Portuguese leaves both sticker limit fields
    /// unset, so they keep whatever a previous call stored.
    /// </summary>
    [HideInInspector]
    public string STICKER_DAILY_LIMIT;
    [HideInInspector]
    public string STICKER_WEEKLY_LIMIT;
    [HideInInspector]
    public string STICKER_LOCKED_BTN;
    [HideInInspector]
    public string GO_TO_CATEGORY_NOW;
    /// <summary>
    /// These two fields are visible in the Inspector, unlike the fields above. ChangeMusicEn
    /// assigns them only in its default case, so other languages keep the Inspector value or a
    /// value stored earlier.
    /// </summary>
    public string ISPEAK_GUIDE_PERMISSION;
    public string ISPEAK_GUIDE_GAME;
    /// <summary>
    /// The duplicate check runs before DontDestroyOnLoad. A copy found in a later scene destroys
    /// its whole GameObject, along with any other components on it, and returns before touching
    /// instance.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Matches LeanLocalization.CurrentLanguage exactly against five language names; any other
    /// value, including a different spelling, takes the default case. The values change only when
    /// this method runs, so it must be called again after the language changes. Some fields are set
    /// in only some cases. NHAP_SO_DT and GO_TO_CATEGORY_NOW are set only in default, so switching
    /// to another language keeps the value that default stored earlier.
    /// </summary>
    public void ChangeMusicEn()
    {
        switch (LeanLocalization.CurrentLanguage)
        {
            case "English":
                BM_MO_KHOA_BAI_HOC = "ask_your_parents_to_unlock_that_part";
                XEM_KQHT = "lets_check_the_results";
                DANG_KY_KH = "help_the_child_the_register";
                NHAP_SDT = "ask_your_parents_phone_numbers";
                COLLECT_4STICKER = "keep_learning_hard_to";
                KHOA_BAI_HOC = "you_cant_do_this";
                CHON_STICKER_YT = "choose_your_favorite_sticker";
                BM_MO_KHOA = "ask_your_parents_to_unlock_that_part";
                SIEU_TAP_STICKER = "keep_learning_hard_to";
                HOC_NHANH_QUA = "youre_studying_too_fast";
                KIEN_TRI_HOC = "try_your_best";
                DOC_TO_RO_RANG = "can_you_say_that_louder";
                KE_HOACH_HOC_TAP = "lets_check_the_lesson_plan";
                NHO_BM_QUAY_VIDEO = "";
                BM_CAI_DAT_QUYEN = "";
                MO_STICKER = "keep_learning_hard_to";
                CON_HOAN_THANH_3_BH = "Conhoanthanh3bai hoceng";
                STICKER_DAILY_LIMIT = "stickerDailyLimit_EN";
                STICKER_WEEKLY_LIMIT = "stickerWeeklyLimit_EN";
                break;
            case "Indonesian":
                BM_MO_KHOA_BAI_HOC = "ask_your_parents_to_unlock_that_part_IND";
                XEM_KQHT = "Lets_check_the_results_IND";
                DANG_KY_KH = "help_the_child_the_register_IND";
                NHAP_SDT = "ask_your_parents_phone_numbers_IND";
                COLLECT_4STICKER = "Keep_learning_hard_to_complete_the_sticker_collection_IND";
                KHOA_BAI_HOC = "You_cant_do_this_until_you_finish_the_other_exercises_IND";
                CHON_STICKER_YT = "choose_your_favorite_sticker_IND";
                BM_MO_KHOA = "ask_your_parents_to_unlock_that_part_IND";
                SIEU_TAP_STICKER = "Keep_learning_hard_to_complete_the_sticker_collection_IND";
                HOC_NHANH_QUA = "Youre_studying_too_fast_lets_have_a_review_for_the_other_lesson_IND";
                KIEN_TRI_HOC = "Try_your_best_finish_the_lesson_and_win_prize_s_IND";
                DOC_TO_RO_RANG = "can_you_say_that_louder_IND";
                KE_HOACH_HOC_TAP = "lets_check_the_lesson_plan_IND";
                NHO_BM_QUAY_VIDEO = "";
                BM_CAI_DAT_QUYEN = "";
                MO_STICKER = "Keep_learning_hard_to_complete_the_sticker_collection_IND";
                CON_HOAN_THANH_3_BH = "Conhoanthanh3baihoceng_IND";
                STICKER_DAILY_LIMIT = "stickerDailyLimit_EN";
                STICKER_WEEKLY_LIMIT = "stickerWeeklyLimit_EN";
                break;
            case "Portuguese":
                BM_MO_KHOA_BAI_HOC = "ask_your_parents_to_unlock_that_part";
                XEM_KQHT = "lets_check_the_results";
                DANG_KY_KH = "help_the_child_the_register";
                NHAP_SDT = "ask_your_parents_phone_numbers";
                COLLECT_4STICKER = "keep_learning_hard_to";
                KHOA_BAI_HOC = "you_cant_do_this";
                CHON_STICKER_YT = "choose_your_favorite_sticker";
                BM_MO_KHOA = "ask_your_parents_to_unlock_that_part";
                SIEU_TAP_STICKER = "keep_learning_hard_to";
                HOC_NHANH_QUA = "youre_studying_too_fast";
                KIEN_TRI_HOC = "try_your_best";
                DOC_TO_RO_RANG = "can_you_say_that_louder";
                KE_HOACH_HOC_TAP = "lets_check_the_lesson_plan";
                NHO_BM_QUAY_VIDEO = "";
                BM_CAI_DAT_QUYEN = "";
                MO_STICKER = "keep_learning_hard_to";
                CON_HOAN_THANH_3_BH = "";
                break;
            case "Thai":
                BM_MO_KHOA_BAI_HOC = "Bo_me_cung_con_mo_khoa_TH";
                XEM_KQHT = "Bo_me_cung_xem_ket_qua_TH";
                DANG_KY_KH = "Hay_dang_ky_khoa_hoc_TH";
                NHAP_SDT = "";
                COLLECT_4STICKER = "Hoan_thien_du_4_sticker_TH";
                KHOA_BAI_HOC = "Chi_hoc_dc_bai_nay_TH";
                CHON_STICKER_YT = "Lua_chon_Sticker_TH";
                BM_MO_KHOA = "Dua_bo_me_mo_khoa_TH";
                SIEU_TAP_STICKER = "Lua_chon_Sticker_TH";
                HOC_NHANH_QUA = "Hoc_nhanh_qua_roi_TH";
                KIEN_TRI_HOC = "Hoc_het_bai_de_nhan_phan_thuong_TH";
                DOC_TO_RO_RANG = "Manh_dan_noi_to_TH";
                KE_HOACH_HOC_TAP = "Ke_hoach_hoc_tap_TH";
                NHO_BM_QUAY_VIDEO = "Quay_hoat_dong_nay_TH";
                BM_CAI_DAT_QUYEN = "Nho_bo_me_cai_dat_TH";
                MO_STICKER = "Tiep_tuc_hoc_sticker_TH";
                CON_HOAN_THANH_3_BH = "Hoc_het_bai_de_nhan_phan_thuong_TH";
                STICKER_DAILY_LIMIT = "stickerDailyLimit_TH";
                STICKER_WEEKLY_LIMIT = "stickerWeeklyLimit_TH";
                break;
            case "Spanish":
                BM_MO_KHOA_BAI_HOC = "ask_your_parents_to_unlock_that_part";
                XEM_KQHT = "lets_check_the_results";
                DANG_KY_KH = "help_the_child_the_register";
                NHAP_SDT = "ask_your_parents_phone_numbers";
                COLLECT_4STICKER = "keep_learning_hard_to";
                KHOA_BAI_HOC = "you_cant_do_this";
                CHON_STICKER_YT = "choose_your_favorite_sticker";
                BM_MO_KHOA = "ask_your_parents_to_unlock_that_part";
                SIEU_TAP_STICKER = "keep_learning_hard_to";
                HOC_NHANH_QUA = "youre_studying_too_fast";
                KIEN_TRI_HOC = "try_your_best";
                DOC_TO_RO_RANG = "can_you_say_that_louder";
                KE_HOACH_HOC_TAP = "lets_check_the_lesson_plan";
                NHO_BM_QUAY_VIDEO = "";
                BM_CAI_DAT_QUYEN = "";
                MO_STICKER = "keep_learning_hard_to";
                CON_HOAN_THANH_3_BH = "Conhoanthanh3bai hoceng";
                STICKER_DAILY_LIMIT = "stickerDailyLimit_EN";
                STICKER_WEEKLY_LIMIT = "stickerWeeklyLimit_EN";
                break;
            default:
                BM_MO_KHOA_BAI_HOC = "BoMeCungConMoKhoaBaiHoc";
                XEM_KQHT = "BoMeCungXemKetQua";
                DANG_KY_KH = "BoMeDangKyKhoaHocChoCon";
                NHAP_SDT = "BomeTroGiupDienThoai";
                COLLECT_4STICKER = "collect 4 sticker";
                KHOA_BAI_HOC = "ConChiHocDuocBaiNay";
                CHON_STICKER_YT = "ConHayChonSticker";
                BM_MO_KHOA = "ConHayDuaBoMeMoKhoa";
                SIEU_TAP_STICKER = "ConHaySieuTapSticker";
                HOC_NHANH_QUA = "ConHocNhanhQuaRoi";
                KIEN_TRI_HOC = "ConKienTriHocHetBai";
                DOC_TO_RO_RANG = "ConHayManhDanDocToVaRoRangHonNhe";
                KE_HOACH_HOC_TAP = "guide-study-plan";
                NHO_BM_QUAY_VIDEO = "NhoBameQuayVideo";
                BM_CAI_DAT_QUYEN = "ConHayNhoBoMe";
                MO_STICKER = "MoSticker";
                CON_HOAN_THANH_3_BH = "ConKienTriHocHetBai";

                NHAP_SO_DT = "NhapSoDienThoai";
                STICKER_DAILY_LIMIT = "stickerDailyLimit_VN";
                STICKER_WEEKLY_LIMIT = "stickerWeeklyLimit_VN";
                GO_TO_CATEGORY_NOW = "Jalnenix_categories";
                ISPEAK_GUIDE_PERMISSION = "Chao con con hay cung MP luyen noi nhe";
                ISPEAK_GUIDE_GAME = "Con hay noi that to va ro rang theo loi giao vien";
                break;
        }
    }

    /// <summary>
    /// Searches clipFx in order, comparing names with ordinal, case-sensitive Equals. The first
    /// match replaces fxSource's clip, which cuts off any effect already playing. An unknown name
    /// plays nothing and leaves the current effect running. A null entry before the match would
    /// throw.
    /// </summary>
    public void PlayFxSound(string nameClip)
    {
        for (int i = 0; i < clipFx.Count; i++)
        {
            if (clipFx[i].name.Equals(nameClip))
            {
                fxSource.clip = clipFx[i];
                fxSource.Play();
                return;
            }
        }
    }

    public void OnPlayRoadMap()
    {
        // Relies on a clip named exactly roadmap_onclick in clipFx; otherwise nothing sounds.
        PlayFxSound("roadmap_onclick");
    }

    public void OnPlayClick()
    {
        PlayFxSound("clickOnX");
    }

    /// <summary>
    /// Stops any current clip first, then resets volume to 1 so that a level set elsewhere does not
    /// carry over to the new clip. The new clip then plays from the start.
    /// </summary>
    public void PlayClip(AudioClip clip)
    {
        if (musicSource.isPlaying == true)
        {
            musicSource.Stop();
        }
        musicSource.volume = 1;
        musicSource.clip = clip;
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void StopfxSource()
    {
        fxSource.Stop();
    }

    public void StopFxAndMusic()
    {
        musicSource.Stop();
        fxSource.Stop();
    }


    //Pause all music and sound
    bool boolPlayingFxSource = false;
    /// <summary>
    /// Snapshot taken by PauseFxAndMusic. The flags keep their values until the next pause, so
    /// calling PlayFxAndMusic a second time restarts the same sources again.
    /// </summary>
    bool boolPlayingMusicSource = false;
    private float clipLengthFX;
    private float clipLengthMusic;
    /// <summary>
    /// Records each source's state before pausing it, so a source that was already stopped stays
    /// stopped on resume. musicBackGround is not touched.
    /// </summary>
    public void PauseFxAndMusic()
    {
        if (fxSource.isPlaying == true)
        {
            boolPlayingFxSource = true;
            fxSource.Pause();
        }
        else
        {
            boolPlayingFxSource = false;
        }

        if (musicSource.isPlaying == true)
        {
            boolPlayingMusicSource = true;
            musicSource.Pause();
        }
        else
        {
            boolPlayingMusicSource = false;
        }
    }

    /// <summary>
    /// Calls Play only on sources flagged by the last PauseFxAndMusic. Before any pause both flags
    /// are false, so nothing plays.
    /// </summary>
    public void PlayFxAndMusic()
    {
        if (boolPlayingFxSource)
        {
            fxSource.Play();
        }
        if (boolPlayingMusicSource)
        {
            musicSource.Play();
        }
    }

    /// <summary>
    /// Same stop, volume-reset and play steps as PlayClip, but on musicBackGround, which the pause
    /// and resume pair above ignores.
    /// </summary>
    public void PlayMusicBackGround(AudioClip clip)
    {
        if (musicBackGround.isPlaying == true)
        {
            musicBackGround.Stop();
        }
        musicBackGround.volume = 1;
        musicBackGround.clip = clip;
        musicBackGround.Play();
    }

    /// <summary>
    /// false calls Play and true pauses; the argument names the pause state, not the play state.
    /// </summary>
    public void PauseIsPlayMusicBackGround(bool isPause)
    {
        if (isPause == false)
        {
            musicBackGround.Play();
        }
        else
        {
            musicBackGround.Pause();
        }
    }

    /// <summary>
    /// isPlaying is false for a paused source as well as a stopped one, so this also calls Play on
    /// background music paused by PauseIsPlayMusicBackGround.
    /// </summary>
    public void CheckAndPlayMusicBG()
    {
        if (musicBackGround.isPlaying == false)
        {
            musicBackGround.Play();
        }
    }

}
