/*
 * Checks the theme components in scenes built through Host. Managers get their colour and font
 * tables by reflection. Setters in a later scene are expected to pick up those values when they
 * wake, and LanguagesManager.ChangeLanguage must make font setters switch between the main and
 * Chinese tables. Both theme generations are covered: the Selderex one, and the older one with its
 * fallback to a regular Chinese font. The last test drives two colour behaviours on Host's clock
 * and compares their colours with a LerpUnclamped at the curve's value for their current Progress.
 */
using System.Collections.Generic;
using LorlaRo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Part006Tests;

namespace Tests
{
    /// <summary>
    /// 010_Common: the colour/font theme (managers filling their tables, setters applying them, also
    /// on a language change) and the colour behaviours lerping with progress.
    /// </summary>
    [Collection("Engine")]
    public class Part010Tests
    {
        static Font NewFont(string name) { return new Font { name = name }; }

        /// <summary>
        /// TMP_FontAsset is a ScriptableObject, so it is made through
        /// ScriptableObject.CreateInstance instead of a constructor; the asserts compare fonts by
        /// reference, so the name only labels it.
        /// </summary>
        static TMP_FontAsset NewTmpFont(string name)
        {
            TMP_FontAsset font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            font.name = name;
            return font;
        }

        /// <summary>
        /// Makes a 100 by 20 UI object through Part006Tests.Ui and returns its T component. T is
        /// appended after the given components, so
        /// Setter&lt;SelderexGraphicColorSetter&gt;("Image", typeof(Image)) lists Image before the
        /// setter.
        /// </summary>
        static T Setter<T>(string name, params System.Type[] components) where T : Component
        {
            List<System.Type> all = new List<System.Type>(components) { typeof(T) };
            return Ui(name, null, Vector2.zero, new Vector2(100, 20), all.ToArray()).GetComponent<T>();
        }

        [Fact]
        public void SelderexThemeColoursAndFontsTheSceneAndSwapsToChineseFonts()
        {
            Host.Reset();
            Font latin = NewFont("latin"), chinese = NewFont("chinese");
            TMP_FontAsset latinTmp = NewTmpFont("latinTmp"), chineseTmp = NewTmpFont("chineseTmp");
            Color blue = new Color(0.1f, 0.2f, 0.9f, 1f);
            // Assigned inside the Build callback and used after it to switch languages.
            LanguagesManager languages = null;
            // The first scene: the language and theme managers (the second theme manager is a copy that goes).
            Host.Build(() =>
            {
                languages = new GameObject("Languages").AddComponent<LanguagesManager>();
                // Two managers are built, blue first and then green. The later assertion that the
                // image is blue shows that the first one built stays the scene's manager and the
                // green copy does not replace it.
                foreach (Color main in new[] { blue, Color.green })
                {
                    SelderexColorsAndFontsManager manager = new GameObject("Theme").AddComponent<SelderexColorsAndFontsManager>();
                    // Only with useChinaFonts set does a Chinese language take fonts from
                    // sharedFontsChinese; the end of the test turns it off to check the other
                    // case.
                    manager.useChinaFonts = true;
                    // The tables are private fields filled through Part006Tests.Set. Each holds
                    // one entry, so a name that is not in them, such as Black below, has no
                    // colour.
                    Set(manager, "sharedColors", new List<SelderexSharedColor> { new SelderexSharedColor(SelderexColorName.Main_1, main) });
                    Set(manager, "sharedFonts", new List<SelderexSharedFont> { new SelderexSharedFont(SelderexFontName.Main_Reg, latin, latinTmp) });
                    Set(manager, "sharedFontsChinese", new List<SelderexSharedFont> { new SelderexSharedFont(SelderexFontName.Main_Reg, chinese, chineseTmp) });
                }
            });
            // A later scene: its setters take the theme when they wake.
            SelderexGraphicColorSetter color = null, keepAlpha = null, unknown = null;
            SelderexTextFontSetter text = null, tmp = null;
            Host.Build(() =>
            {
                color = Setter<SelderexGraphicColorSetter>("Image", typeof(Image));
                keepAlpha = Setter<SelderexGraphicColorSetter>("Faded", typeof(Image));
                // excludeAlpha keeps the graphic's own alpha. The image is given alpha 0.25, so
                // the expected result is blue's r, g and b with alpha 0.25 instead of 1.
                keepAlpha.excludeAlpha = true;
                keepAlpha.GetComponent<Image>().color = new Color(1, 1, 1, 0.25f);
                unknown = Setter<SelderexGraphicColorSetter>("Unknown", typeof(Image));
                // Black is not in sharedColors, so this setter is expected to leave the image at
                // Color.clear.
                unknown.colorName = SelderexColorName.Black;
                // The colour setters get their graphic assigned by hand here, while the font
                // setters go through Validate below. Every name is set inside the Build callback,
                // so it is in place before the setters wake.
                foreach (SelderexGraphicColorSetter s in new[] { color, keepAlpha, unknown })
                {
                    s.graphic = s.GetComponent<Graphic>();
                    if (s != unknown) s.colorName = SelderexColorName.Main_1;
                }
                text = Setter<SelderexTextFontSetter>("Text", typeof(Text));
                tmp = Setter<SelderexTextFontSetter>("Tmp", typeof(TextMeshProUGUI));
                // Unlike the colour setters, the font setters' component references are not
                // assigned in this test; Validate is run on them, and the asserts below read
                // text.text and tmp.textMeshProUGUI.
                Validate(text);
                Validate(tmp);
                text.fontName = tmp.fontName = SelderexFontName.Main_Reg;
            });

            Assert.Equal(blue, color.graphic.color);
            Assert.Equal(new Color(blue.r, blue.g, blue.b, 0.25f), keepAlpha.graphic.color);
            Assert.Equal(Color.clear, unknown.graphic.color);
            Assert.Same(latin, text.text.font);
            Assert.Same(latinTmp, tmp.textMeshProUGUI.font);

            // Chinese: the manager swaps its font table before the setters hear of the change; back again.
            languages.ChangeLanguage(Language.Chinese_Simplified);
            // The setters are not rebuilt, so the new fonts reach them only through the language
            // change. Both the Text and the TextMeshPro setter move to the Chinese Main_Reg entry,
            // and En restores the latin font.
            Assert.Same(chinese, text.text.font);
            Assert.Same(chineseTmp, tmp.textMeshProUGUI.font);
            languages.ChangeLanguage(Language.En);
            Assert.Same(latin, text.text.font);

            // Without useChinaFonts, Chinese keeps the main fonts.
            SelderexColorsAndFontsManager.main.useChinaFonts = false;
            // main is the blue manager kept from the first scene. With its flag off, a Chinese
            // language leaves the latin fonts in place.
            languages.ChangeLanguage(Language.Chinese_Simplified);
            Assert.Same(latin, text.text.font);
        }

        [Fact]
        public void OlderThemeSettersAndItsChineseFallbackFont()
        {
            Host.Reset();
            // regular has no TMP font, bold has both fonts, and the Chinese table holds only
            // New_Main_Reg. This sets up the fallback case below.
            Font regular = NewFont("regular"), bold = NewFont("bold"), chinese = NewFont("chinese");
            TMP_FontAsset boldTmp = NewTmpFont("boldTmp"), chineseTmp = NewTmpFont("chineseTmp");
            LanguagesManager languages = null;
            GraphicColorSetter color = null;
            TextFontSetter text = null, tmp = null;
            Host.Build(() =>
            {
                languages = new GameObject("Languages").AddComponent<LanguagesManager>();
                ColorsAndFontsManager manager = new GameObject("Theme").AddComponent<ColorsAndFontsManager>();
                manager.useChinaFonts = true;
                Set(manager, "sharedColors", new List<SharedColor> { new SharedColor(ColorName.Viola, Color.magenta) });
                Set(manager, "sharedFonts", new List<SharedFont> { new SharedFont(FontName.New_Main_Reg, regular, null), new SharedFont(FontName.New_Main_Bold, bold, boldTmp) });
                Set(manager, "sharedFontsChinese", new List<SharedFont> { new SharedFont(FontName.New_Main_Reg, chinese, chineseTmp) });
            });
            Host.Build(() =>
            {
                color = Setter<GraphicColorSetter>("Image", typeof(Image));
                color.colorName = ColorName.Viola;
                Validate(color);
                text = Setter<TextFontSetter>("Text", typeof(Text));
                tmp = Setter<TextFontSetter>("Tmp", typeof(TextMeshProUGUI));
                Validate(text);
                Validate(tmp);
                // Both font setters ask for New_Main_Bold, which the main table has and the
                // Chinese table lacks.
                text.fontName = tmp.fontName = FontName.New_Main_Bold;
            });

            Assert.Equal(Color.magenta, color.graphic.color);
            Assert.Same(bold, text.text.font);
            Assert.Same(boldTmp, tmp.textMeshProUGUI.font);

            // The Chinese table has no bold: both fall back to its regular font.
            languages.ChangeLanguage(Language.Chinese_Simplified);
            // With no bold entry in the Chinese table, both setters end on its New_Main_Reg entry:
            // chinese for Text and chineseTmp for TextMeshPro.
            Assert.Same(chinese, text.text.font);
            Assert.Same(chineseTmp, tmp.textMeshProUGUI.font);
            languages.ChangeLanguage(Language.En);
            Assert.Same(bold, text.text.font);
            // Host.Exceptions must stay empty through both language changes, including the lookup
            // of a name that the Chinese table lacks.
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ColourBehavioursLerpWithTheirProgress()
        {
            Host.Reset();
            Host.Build(() =>
            {
                SelderexColorsAndFontsManager manager = new GameObject("Theme").AddComponent<SelderexColorsAndFontsManager>();
                Set(manager, "sharedColors", new List<SelderexSharedColor>
                {
                    new SelderexSharedColor(SelderexColorName.White, Color.white),
                    new SelderexSharedColor(SelderexColorName.Main_1, Color.blue),
                });
            });
            SimpleGraphicColorBehaviour graphic = null;
            SimpleTextColorBehaviour text = null;
            // A linear curve from 0 to 1 makes the curve's value equal to Progress, so the
            // expected colour is a plain lerp.
            AnimationCurve linear = AnimationCurve.Linear(0, 0, 1, 1);
            Host.Build(() =>
            {
                graphic = Setter<SimpleGraphicColorBehaviour>("Image", typeof(Image));
                Validate(graphic);
                // With useColorName the graphic takes its start and end colours from the theme
                // names, White and Main_1, which resolve to white and blue.
                graphic.useColorName = true;
                graphic.startColorName = SelderexColorName.White;
                graphic.endColorName = SelderexColorName.Main_1;
                graphic.ActivationAnimation = new AnimationData(linear, 1f);
                text = Setter<SimpleTextColorBehaviour>("Text", typeof(TextMeshProUGUI));
                Set(text, "textToChangeColor", text.GetComponent<TextMeshProUGUI>());
                Set(text, "startColorPicker", Color.black);
                Set(text, "endColorPicker", Color.red);
                // With useSameForDeactivation false, the text runs its own DeactivationAnimation,
                // EaseInOut over 0.5 s, on the way out.
                Set(text, "useSameForDeactivation", false);
                text.ActivationAnimation = new AnimationData(linear, 1f);
                text.DeactivationAnimation = new AnimationData(AnimationCurve.EaseInOut(0, 0, 1, 1), 0.5f);
            });
            // One step lets the built objects start before Activate is called.
            Host.Step();

            graphic.Activate();
            text.Activate();
            // Half of the 1 s activation has passed. Frame timing makes Progress only roughly 0.5,
            // so the colours are compared at the actual Progress and InRange checks the timing
            // loosely.
            Host.RunFor(0.5f);
            Assert.Equal(Color.LerpUnclamped(Color.white, Color.blue, linear.Evaluate(graphic.Progress)), graphic.graphic.color);
            TextMeshProUGUI tmp = text.GetComponent<TextMeshProUGUI>();
            Assert.Equal(Color.LerpUnclamped(Color.black, Color.red, linear.Evaluate(text.Progress)), tmp.color);
            Assert.InRange(text.Progress, 0.4f, 0.6f);
            Assert.True(Host.RunUntil(() => graphic.Status == ActivationStatus.Active && text.Status == ActivationStatus.Active, 60));
            Assert.Equal(Color.blue, graphic.graphic.color);
            Assert.Equal(Color.red, tmp.color);

            // Out: the graphic runs its curve back; the text its own curve from red to black.
            graphic.Deactivate();
            text.Deactivate();
            Host.RunFor(0.2f);
            // On the way out, the text's colour goes from red to black at the EaseInOut curve of 1
            // - Progress. For example, if Progress has fallen to 0.6 after 0.2 s of the 0.5 s
            // curve, the curve is read at 0.4, giving 3·0.4² − 2·0.4³ = 0.352 of the way to black.
            Assert.Equal(Color.LerpUnclamped(Color.red, Color.black, AnimationCurve.EaseInOut(0, 0, 1, 1).Evaluate(1 - text.Progress)), tmp.color);
            Assert.True(Host.RunUntil(() => graphic.Status == ActivationStatus.Deactive && text.Status == ActivationStatus.Deactive, 60));
            // Deactivated, the graphic is back at its start colour and the text is at black.
            Assert.Equal(Color.white, graphic.graphic.color);
            Assert.Equal(Color.black, tmp.color);
            Assert.Empty(Host.Exceptions);
        }
    }
}
