/*
 * Switches the WPF application's skin by loading a per-skin color dictionary and control-style
 * dictionary, wiring them into the shared app style dictionary, and swapping that dictionary into
 * the application's merged resources. The chosen skin name is stored as an AppSkin record in
 * users.xml, and ApplyDefualtSkin reads it back at startup, using "Black" if no record exists. The
 * brush and color properties look up application resources on first use and cache the result, with
 * fixed fallback colors for the color properties. After a switch only the foreground brush cache
 * is cleared, so the other cached values keep whatever they first found.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Resources;
using TelsaFen.Common;

namespace SolteVan.Helper {
    /// <summary>
    /// 应用程序皮肤切换类
    /// </summary>
    public static class GarnoViaAppSkin {
        #region 字段

        /// <summary>
        /// {0} fills in both the folder and the file name, so skin "Black" gives
        /// /SolteVan;component/Resources/Skins/Black/BlackColor.xaml.
        /// </summary>
        private static readonly string colorUri = "/SolteVan;component/Resources/Skins/{0}/{0}Color.xaml";
        private static readonly string ctrlStyleUri = "/SolteVan;component/Resources/Skins/{0}/{0}AppStyle.xaml";
        private static readonly string appStyleUri = "/SolteVan;component/Resources/AppStyle.xaml";
        /// <summary>
        /// Matched as a substring of dictionary Source URIs, so it finds both the shared
        /// AppStyle.xaml and any skin file such as BlackAppStyle.xaml.
        /// </summary>
        private static readonly string appStyleName = "AppStyle.xaml";

        /// <summary>
        /// Holds the name passed to the last ApplySkin call; reads "Black" until a skin is applied.
        /// </summary>
        private static string skinName = "Black";  // 默认为黑色
        /// <summary>
        /// Null means not looked up yet. A missing resource leaves it null, so the lookup is tried
        /// again on the next read.
        /// </summary>
        private static SolidColorBrush foregroundBrush;
        private static SolidColorBrush halfTransparentBackground;

        /// <summary>
        /// Nullable so that HasValue marks whether the lookup has run. Nothing in this class clears
        /// these four, so they keep the colors of the skin that was active when each was first
        /// read.
        /// </summary>
        private static Color? controlEditFocusColor;
        private static Color? normalBorderColor;
        private static Color? overBorderColor;
        private static Color? tipBorderColor;

        #endregion

        #region 属性

        /// <summary>
        /// 当前皮肤的名称
        /// </summary>
        public static string SkinName {
            get {
                return skinName;
            }
        }

        /// <summary>
        /// 获取当前前景画刷
        /// </summary>
        public static SolidColorBrush ForegroundBrush {
            get {
                if ( foregroundBrush == null ) {
                    foregroundBrush = GetForegroundBrush();
                }
                return foregroundBrush;
            }
        }

        /// <summary>
        /// 半透明背景色
        /// </summary>
        public static SolidColorBrush HalfTransparentBackground {
            get {
                if ( halfTransparentBackground == null ) {
                    halfTransparentBackground = GetHalfTransparentBackground();
                }
                return halfTransparentBackground;
            }
        }

        /// <summary>
        /// 获取文本输入/选中状态颜色
        /// </summary>
        public static Color ControlEditFocusColor {
            get {
                if ( !controlEditFocusColor.HasValue ) {
                    // The as Color? cast gives null when the key is missing or holds something
                    // other than a Color, and that null selects the fallback color below.
                    controlEditFocusColor = Application.Current.TryFindResource( "ControlEditFocusColor" ) as Color?;
                    if ( !controlEditFocusColor.HasValue ) {
                        controlEditFocusColor = Colors.SkyBlue;
                    }
                }
                return controlEditFocusColor.Value;
            }
        }

        /// <summary>
        /// 获取普通边框颜色
        /// </summary>
        public static Color NormalBorderColor {
            get {
                if ( !normalBorderColor.HasValue ) {
                    normalBorderColor = Application.Current.TryFindResource( "BorderLightColor" ) as Color?;
                    if ( !normalBorderColor.HasValue ) {
                        normalBorderColor = Colors.Wheat;
                    }
                }
                return normalBorderColor.Value;
            }
        }

        /// <summary>
        /// 获取鼠标悬停时的边框颜色
        /// </summary>
        public static Color OverBorderColor {
            get {
                if ( !overBorderColor.HasValue ) {
                    overBorderColor = Application.Current.TryFindResource( "BorderDarkColor" ) as Color?;
                    if ( !overBorderColor.HasValue ) {
                        overBorderColor = Colors.Wheat;
                    }
                }
                return overBorderColor.Value;
            }
        }

        /// <summary>
        /// 获取Tip窗口边框颜色
        /// </summary>
        public static Color TipBorderColor {
            get {
                if ( !tipBorderColor.HasValue ) {
                    tipBorderColor = Application.Current.TryFindResource( "TipColor" ) as Color?;
                    if ( !tipBorderColor.HasValue ) {
                        tipBorderColor = Colors.Orange;
                    }
                }
                return tipBorderColor.Value;
            }
        }

        /// <summary>
        /// 获取当前单元格默认的颜色
        /// </summary>
        public static Color CurrentCellColor {
            get {
                return Color.FromRgb( 0x01, 0x78, 0xff );
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 使用系统默认皮肤
        /// </summary>
        public static void ApplyDefualtSkin() {
            // Only the first AppSkin record in users.xml is used. An empty list falls through to
            // "Black".
            XMLProcess xmlProcess = new XMLProcess(GarnoViaXmlPath.UserXmlFilePath);//读取XML
            List<AppSkin> appSkinList = xmlProcess.Read<AppSkin>();
            string skinNmae = string.Empty;
            if ( appSkinList.Count > 0 ) {
                skinNmae = appSkinList[0].SkinName;
            } else {
                skinNmae = "Black";
            }
            ApplySkin( skinNmae );
        }

        /// <summary>
        /// 切换皮肤
        /// </summary>
        /// <param name="skinColorName">皮肤名称</param>
        public static void ApplySkin( string skinColorName ) {
            // The name is recorded before any dictionary is loaded.
            skinName = skinColorName;
            Uri uri = new Uri( string.Format( colorUri, skinColorName ), UriKind.RelativeOrAbsolute );
            ResourceDictionary dicColor = Application.LoadComponent( uri ) as ResourceDictionary;
            Uri ctrlStyUri = new Uri( string.Format( ctrlStyleUri, skinColorName ), UriKind.RelativeOrAbsolute );
            ResourceDictionary ctrlStydic = Application.LoadComponent( ctrlStyUri ) as ResourceDictionary;
            Uri appStylUri = new Uri( string.Format( appStyleUri ), UriKind.RelativeOrAbsolute );
            ResourceDictionary appStyldic = Application.LoadComponent( appStylUri ) as ResourceDictionary;
            // Setting Source to the skin style URI makes its Source contain "AppStyle.xaml", which
            // is how the next ApplySkin call recognizes it among merged dictionaries.
            if ( ctrlStydic != null ) {
                ctrlStydic.Source = ctrlStyUri;
                if ( ctrlStydic.MergedDictionaries.Count > 0 ) {
                    // Each nested dictionary that itself merges others has that list replaced by
                    // the new color dictionary alone, so the skin's styles take their colors from
                    // the selected skin. Nested dictionaries with no merged children are left as
                    // they are.
                    foreach ( ResourceDictionary item in ctrlStydic.MergedDictionaries ) {
                        if ( item.MergedDictionaries.Count > 0 ) {
                            item.MergedDictionaries.Clear();
                            item.MergedDictionaries.Add( dicColor );
                        }

                    }
                }
            }
            if ( appStyldic != null ) {
                // Giving the app style dictionary its own Source lets the search below find it by
                // "AppStyle.xaml" when the skin changes again.
                appStyldic.Source = appStylUri;
                // Inside the shared app style, an entry whose Source contains "AppStyle.xaml" is
                // replaced by the new skin's control styles. A language entry is replaced by the
                // default language resource only when that resource is non-null.
                for ( int i = 0; i < appStyldic.MergedDictionaries.Count; i++ ) {
                    ResourceDictionary item = appStyldic.MergedDictionaries[i];
                    if ( item.Source.ToString().Contains( appStyleName ) ) {
                        appStyldic.MergedDictionaries[i] = ctrlStydic;
                    }
                    else if ( item.Source.ToString().Contains( IsFitAppLang.LangResourceDirs ) ) {
                        ResourceDictionary langDefault = IsFitAppLang.GetDefaultResource();
                        if ( langDefault != null ) {
                            appStyldic.MergedDictionaries[i] = langDefault;
                        }
                    }
                }


                // The app-level merged list is searched for the previously added app style (Source
                // containing "AppStyle.xaml"), which is then removed before the new one is added.
                Collection<ResourceDictionary> cdic = Application.Current.Resources.MergedDictionaries;
                if ( cdic.Count > 0 ) {
                    ResourceDictionary remveApp = null;
                    for ( int i = 0; i < cdic.Count; i++ ) {
                        ResourceDictionary item = cdic[i];
                        if ( item.Source != null ) {
                            if ( item.Source.ToString().Contains( appStyleName ) ) {
                                remveApp = item;
                                // Skin-style and language entries nested inside the old app style
                                // are removed from it as they are found.
                                for ( int j = 0; j < item.MergedDictionaries.Count; j++ ) {
                                    ResourceDictionary citem = item.MergedDictionaries[j];
                                    if ( citem.Source.ToString().Contains( appStyleName )
                                        || citem.Source.ToString().Contains( IsFitAppLang.LangResourceDirs ) ) {
                                        item.MergedDictionaries.RemoveAt( j );
                                    }
                                }
                            }
                        }
                        cdic.Remove( remveApp );
                    }
                }
                // The new app style goes at the end of the list, and WPF gives later merged
                // dictionaries precedence when resolving keys.
                cdic.Add( appStyldic );
                // The skin is saved only inside this branch, so a skin is stored only when the
                // shared app style dictionary loaded.
                SaveSkin( skinColorName );
                // Clearing the cache makes the next ForegroundBrush read look the brush up in the
                // newly applied skin.
                foregroundBrush = null;
            }
        }


        /// <summary>
        /// 保存参数
        /// </summary>
        private static void SaveSkin( string skinName ) {
            // Writes one AppSkin record carrying only the skin name; its Id is the fixed value
            // below.
            XMLProcess xmlProcess = new XMLProcess(GarnoViaXmlPath.UserXmlFilePath);
            AppSkin appSkin = new AppSkin {
                SkinName = skinName
            };
            xmlProcess.Save<AppSkin>( appSkin );
        }

        /// <summary>
        /// 获取当前皮肤的前景画刷资源
        /// </summary>
        private static SolidColorBrush GetForegroundBrush() {
            // Returns null when the key is missing or is not a SolidColorBrush.
            return Application.Current.TryFindResource( "ForegroundBrush" ) as SolidColorBrush;
        }

        /// <summary>
        /// 获取当前皮肤中的半透明背景色资源
        /// </summary>
        private static SolidColorBrush GetHalfTransparentBackground() {
            return Application.Current.TryFindResource( "HalfTransparentBackground" ) as SolidColorBrush;
        }

        #endregion
    }

    /// <summary>
    /// Record stored in users.xml through XMLProcess; SkinName is its only settable attribute.
    /// </summary>
    [XmlNodeAttribute( "GarnoViaSkin", "Skin" )]
    public class AppSkin {
        [XmlAttribute]
        public string SkinName { get; set; }

        [XmlAttribute]
        public string Id {
            get {
                // Constant, so every AppSkin record carries the same Id.
                return "AppSkin";
            }
        }
    }
}
