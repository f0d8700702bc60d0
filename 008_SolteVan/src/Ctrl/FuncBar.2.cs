using System;
using System.Windows.Controls;
using System.Windows;

namespace SolteVan.Ctrl
{
	/// <summary>
	/// FuncBar.xaml 的交互逻辑
	/// </summary>
	public partial class FuncBar : UserControl
	{
		#region F1~F12 按钮消息处理
		/// <summary>
		/// Each F-key holds at most one handler, and assigning a new one replaces the old. The
		/// field is read at click time, so a host can assign or swap it any time after
		/// construction. Null means the click does nothing.
		/// </summary>
		public Action F1_Action;
		public Action F2_Action;
		public Action F3_Action;
		public Action F4_Action;
		public Action F5_Action;
		public Action F6_Action;
		public Action F7_Action;
		public Action F8_Action;
		public Action F9_Action;
		public Action F10_Action;
		public Action F11_Action;
		public Action F12_Action;
		#endregion
		#region 按钮名
		/// <summary>
		/// All twelve caption properties share ButtonTextPropertyChanged. It finds the button from
		/// the registered name, so each name string must match a case in GetButtonByPropertyName.
		/// </summary>
		public static readonly DependencyProperty F1_TextProperty =
			DependencyProperty.Register ("F1_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""
				, new PropertyChangedCallback(ButtonTextPropertyChanged)
			));

		public static readonly DependencyProperty F2_TextProperty =
			DependencyProperty.Register ("F2_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F3_TextProperty =
			DependencyProperty.Register ("F3_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F4_TextProperty =
			DependencyProperty.Register ("F4_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F5_TextProperty =
			DependencyProperty.Register ("F5_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F6_TextProperty =
			DependencyProperty.Register ("F6_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F7_TextProperty =
			DependencyProperty.Register ("F7_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F8_TextProperty =
			DependencyProperty.Register ("F8_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F9_TextProperty =
			DependencyProperty.Register ("F9_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F10_TextProperty =
			DependencyProperty.Register ("F10_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F11_TextProperty =
			DependencyProperty.Register ("F11_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		public static readonly DependencyProperty F12_TextProperty =
			DependencyProperty.Register ("F12_Text", typeof(string), typeof(FuncBar)
			, new PropertyMetadata("",new PropertyChangedCallback(ButtonTextPropertyChanged)));

		/// <summary>
		/// Shows the button whose caption changed when the new caption is non-empty, and hides it
		/// when the caption is null or "". WPF calls this only when the value actually changes, so
		/// it never runs for the default "".
		/// </summary>
		private static void ButtonTextPropertyChanged(DependencyObject dobj
			, DependencyPropertyChangedEventArgs e)
		{
			// The callback is static and shared. The instance comes from dobj, and anything that
			// is not a FuncBar is ignored.
			FuncBar funcBar = dobj as FuncBar;
			if (funcBar != null) {
				// For example, "F3_Text" maps to btnF3. A name with no case in the switch gives
				// null, and nothing changes.
				string bindName = e.Property.Name;
				// ToString() is reached only after the null check, so a null caption cannot throw
				// here. It counts the same as an empty one.
				if(e.NewValue == null || string.IsNullOrEmpty(e.NewValue.ToString()))
				{
					funcBar.SetButtonVisible(bindName, false);
					return;
				}
				funcBar.SetButtonVisible(bindName, true);
			}
		}

		public string F1_Text
		{
			get 
			{
				return (string)GetValue (F1_TextProperty);
			}
			set
			{
				SetValue (F1_TextProperty, value);
			}
		}
		public string F2_Text
		{
			get 
			{
				return (string)GetValue (F2_TextProperty);
			}
			set
			{
				SetValue (F2_TextProperty, value);
			}
		}

		public string F3_Text
		{
			get 
			{
				return (string)GetValue (F3_TextProperty);
			}
			set
			{
				SetValue (F3_TextProperty, value);
			}
		}
		public string F4_Text
		{
			get 
			{
				return (string)GetValue (F4_TextProperty);
			}
			set
			{
				SetValue (F4_TextProperty, value);
			}
		}
		public string F5_Text
		{
			get 
			{
				return (string)GetValue (F5_TextProperty);
			}
			set
			{
				SetValue (F5_TextProperty, value);
			}
		}
		public string F6_Text
		{
			get 
			{
				return (string)GetValue (F6_TextProperty);
			}
			set
			{
				SetValue (F6_TextProperty, value);
			}
		}

		public string F7_Text
		{
			get 
			{
				return (string)GetValue (F7_TextProperty);
			}
			set
			{
				SetValue (F7_TextProperty, value);
				
			}
		}
		public string F8_Text
		{
			get 
			{
				return (string)GetValue (F8_TextProperty);
			}
			set
			{
				SetValue (F8_TextProperty, value);
			}
		}
		public string F9_Text
		{
			get 
			{
				return (string)GetValue (F9_TextProperty);
			}
			set
			{
				SetValue (F9_TextProperty, value);
			}
		}

		public string F10_Text
		{
			get 
			{
				return (string)GetValue (F10_TextProperty);
			}
			set
			{
				SetValue (F10_TextProperty, value);
			}
		}

		public string F11_Text
		{
			get 
			{
				return (string)GetValue (F11_TextProperty);
			}
			set
			{
				SetValue (F11_TextProperty, value);
			}
		}
		public string F12_Text
		{
			get 
			{
				return (string)GetValue (F12_TextProperty);
			}
			set
			{
				SetValue (F12_TextProperty, value);
			}
		}

		#endregion
		#region 按钮术语
		/// <summary>
		/// Tags have no change callback. Setting one never affects visibility or the click handler.
		/// </summary>
		public static readonly DependencyProperty F1_TagProperty =
			DependencyProperty.Register ("F1_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F2_TagProperty =
			DependencyProperty.Register ("F2_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F3_TagProperty =
			DependencyProperty.Register ("F3_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F4_TagProperty =
			DependencyProperty.Register ("F4_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F5_TagProperty =
			DependencyProperty.Register ("F5_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F6_TagProperty =
			DependencyProperty.Register ("F6_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F7_TagProperty =
			DependencyProperty.Register ("F7_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F8_TagProperty =
			DependencyProperty.Register ("F8_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F9_TagProperty =
			DependencyProperty.Register ("F9_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F10_TagProperty =
			DependencyProperty.Register ("F10_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F11_TagProperty =
			DependencyProperty.Register ("F11_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public static readonly DependencyProperty F12_TagProperty =
			DependencyProperty.Register ("F12_Tag", typeof(string), typeof(FuncBar)
			, new PropertyMetadata(""));

		public string F1_Tag
		{
			get 
			{
				return (string)GetValue (F1_TagProperty);
			}
			set
			{
				SetValue (F1_TagProperty, value);
			}
		}
		public string F2_Tag
		{
			get 
			{
				return (string)GetValue (F2_TagProperty);
			}
			set
			{
				SetValue (F2_TagProperty, value);
			}
		}

		public string F3_Tag
		{
			get 
			{
				return (string)GetValue (F3_TagProperty);
			}
			set
			{
				SetValue (F3_TagProperty, value);
			}
		}

		public string F4_Tag
		{
			get 
			{
				return (string)GetValue (F4_TagProperty);
			}
			set
			{
				SetValue (F4_TagProperty, value);
			}
		}

		public string F5_Tag
		{
			get 
			{
				return (string)GetValue (F5_TagProperty);
			}
			set
			{
				SetValue (F5_TagProperty, value);
			}
		}

		public string F6_Tag
		{
			get 
			{
				return (string)GetValue (F6_TagProperty);
			}
			set
			{
				SetValue (F6_TagProperty, value);
			}
		}

		public string F7_Tag
		{
			get 
			{
				return (string)GetValue (F7_TagProperty);
			}
			set
			{
				SetValue (F7_TagProperty, value);
			}
		}
		public string F8_Tag
		{
			get 
			{
				return (string)GetValue (F8_TagProperty);
			}
			set
			{
				SetValue (F8_TagProperty, value);
			}
		}
		public string F9_Tag
		{
			get 
			{
				return (string)GetValue (F9_TagProperty);
			}
			set
			{
				SetValue (F9_TagProperty, value);
			}
		}

		public string F10_Tag
		{
			get 
			{
				return (string)GetValue (F10_TagProperty);
			}
			set
			{
				SetValue (F10_TagProperty, value);
			}
		}

		public string F11_Tag
		{
			get 
			{
				return (string)GetValue (F11_TagProperty);
			}
			set
			{
				SetValue (F11_TagProperty, value);
			}
		}
		public string F12_Tag
		{
			get 
			{
				return (string)GetValue (F12_TagProperty);
			}
			set
			{
				SetValue (F12_TagProperty, value);
			}
		}

		#endregion
		#region 按钮图标
		/// <summary>
		/// The metadata gives no default, so an icon is null until a host sets it. Icons have no
		/// change callback either.
		/// </summary>
		public static readonly DependencyProperty F1_IconProperty =
			DependencyProperty.Register ("F1_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F2_IconProperty =
			DependencyProperty.Register ("F2_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F3_IconProperty =
			DependencyProperty.Register ("F3_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F4_IconProperty =
			DependencyProperty.Register ("F4_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F5_IconProperty =
			DependencyProperty.Register ("F5_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F6_IconProperty =
			DependencyProperty.Register ("F6_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F7_IconProperty =
			DependencyProperty.Register ("F7_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F8_IconProperty =
			DependencyProperty.Register ("F8_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F9_IconProperty =
			DependencyProperty.Register ("F9_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F10_IconProperty =
			DependencyProperty.Register ("F10_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F11_IconProperty =
			DependencyProperty.Register ("F11_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public static readonly DependencyProperty F12_IconProperty =
			DependencyProperty.Register ("F12_Icon", typeof(System.Windows.Media.ImageSource), typeof(FuncBar)
			, new PropertyMetadata());

		public System.Windows.Media.ImageSource F1_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F1_IconProperty);
			}
			set
			{
				SetValue (F1_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F2_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F2_IconProperty);
			}
			set
			{
				SetValue (F2_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F3_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F3_IconProperty);
			}
			set
			{
				SetValue (F3_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F4_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F4_IconProperty);
			}
			set
			{
				SetValue (F4_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F5_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F5_IconProperty);
			}
			set
			{
				SetValue (F5_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F6_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F6_IconProperty);
			}
			set
			{
				SetValue (F6_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F7_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F7_IconProperty);
			}
			set
			{
				SetValue (F7_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F8_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F8_IconProperty);
			}
			set
			{
				SetValue (F8_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F9_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F9_IconProperty);
			}
			set
			{
				SetValue (F9_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F10_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F10_IconProperty);
			}
			set
			{
				SetValue (F10_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F11_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F11_IconProperty);
			}
			set
			{
				SetValue (F11_IconProperty, value);
			}
		}
		public System.Windows.Media.ImageSource F12_Icon
		{
			get 
			{
				return (System.Windows.Media.ImageSource)GetValue (F12_IconProperty);
			}
			set
			{
				SetValue (F12_IconProperty, value);
			}
		}

		#endregion
		#region 按钮是否显示
		/// <summary>
		/// These values are kept apart from the caption-driven show and hide. The caption callback
		/// writes btnFn.Visibility directly and never updates these properties.
		/// </summary>
		public static readonly DependencyProperty F1_VisibilityProperty =
			DependencyProperty.Register ("F1_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F2_VisibilityProperty =
			DependencyProperty.Register ("F2_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F3_VisibilityProperty =
			DependencyProperty.Register ("F3_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F4_VisibilityProperty =
			DependencyProperty.Register ("F4_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F5_VisibilityProperty =
			DependencyProperty.Register ("F5_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F6_VisibilityProperty =
			DependencyProperty.Register ("F6_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F7_VisibilityProperty =
			DependencyProperty.Register ("F7_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F8_VisibilityProperty =
			DependencyProperty.Register ("F8_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F9_VisibilityProperty =
			DependencyProperty.Register ("F9_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F10_VisibilityProperty =
			DependencyProperty.Register ("F10_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F11_VisibilityProperty =
			DependencyProperty.Register ("F11_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public static readonly DependencyProperty F12_VisibilityProperty =
			DependencyProperty.Register ("F12_Visibility", typeof(Visibility), typeof(FuncBar)
			, new PropertyMetadata(Visibility.Collapsed));

		public Visibility F1_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F1_VisibilityProperty);
			}
			set
			{
				SetValue (F1_VisibilityProperty, value);
				// WPF bindings, styles and XAML attribute sets call SetValue directly and skip
				// this CLR setter. The button is copied only when code assigns F1_Visibility.
				btnF1.Visibility = value;
			}
		}
		public Visibility F2_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F2_VisibilityProperty);
			}
			set
			{
				SetValue (F2_VisibilityProperty, value);
				btnF2.Visibility = value;
			}
		}
		public Visibility F3_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F3_VisibilityProperty);
			}
			set
			{
				SetValue (F3_VisibilityProperty, value);
				btnF3.Visibility = value;
			}
		}
		public Visibility F4_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F4_VisibilityProperty);
			}
			set
			{
				SetValue (F4_VisibilityProperty, value);
				btnF4.Visibility = value;
			}
		}
		public Visibility F5_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F5_VisibilityProperty);
			}
			set
			{
				SetValue (F5_VisibilityProperty, value);
				btnF5.Visibility = value;
			}
		}
		public Visibility F6_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F6_VisibilityProperty);
			}
			set
			{
				SetValue (F6_VisibilityProperty, value);
				btnF6.Visibility = value;
			}
		}
		public Visibility F7_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F7_VisibilityProperty);
			}
			set
			{
				SetValue (F7_VisibilityProperty, value);
				btnF7.Visibility = value;
			}
		}
		public Visibility F8_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F8_VisibilityProperty);
			}
			set
			{
				SetValue (F8_VisibilityProperty, value);
				btnF8.Visibility = value;
			}
		}
		public Visibility F9_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F9_VisibilityProperty);
			}
			set
			{
				SetValue (F9_VisibilityProperty, value);
				btnF9.Visibility = value;
			}
		}

		public Visibility F10_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F10_VisibilityProperty);
			}
			set
			{
				SetValue (F10_VisibilityProperty, value);
				btnF10.Visibility = value;
			}
		}
		public Visibility F11_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F11_VisibilityProperty);
			}
			set
			{
				SetValue (F11_VisibilityProperty, value);
				btnF11.Visibility = value;
			}
		}

		public Visibility F12_Visibility
		{
			get 
			{
				return (Visibility)GetValue (F12_VisibilityProperty);
			}
			set
			{
				SetValue (F12_VisibilityProperty, value);
				btnF12.Visibility = value;
			}
		}
		#endregion
		/// <summary>
		/// RegisterEvent must run after InitializeComponent. The btnF1..btnF12 fields are null
		/// until the XAML is loaded, and subscribing earlier would throw.
		/// </summary>
		public FuncBar()
		{
			InitializeComponent ();
			RegisterEvent ();
		}

		/// <summary>
		/// Handlers are attached once per instance. Each lambda reads its Fn_Action field when
		/// clicked rather than capturing it, so a later assignment takes effect without
		/// re-subscribing.
		/// </summary>
		private void RegisterEvent()
		{
			this.btnF1.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F1_Action != null) {
					F1_Action ();
				}
			};
			this.btnF2.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F2_Action != null) {
					F2_Action ();
				}
			};
			this.btnF3.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F3_Action != null) {
					F3_Action ();
				}
			};
			this.btnF4.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F4_Action != null) {
					F4_Action ();
				}
			};
			this.btnF5.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F5_Action != null) {
					F5_Action ();
				}
			};
			this.btnF6.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F6_Action != null) {
					F6_Action ();
				}
			};
			this.btnF7.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F7_Action != null) {
					F7_Action ();
				}
			};
			this.btnF8.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F8_Action != null) {
					F8_Action ();
				}
			};
			this.btnF9.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F9_Action != null) {
					F9_Action ();
				}
			};
			this.btnF10.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F10_Action != null) {
					F10_Action ();
				}
			};
			this.btnF11.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F11_Action != null) {
					F11_Action ();
				}
			};
			this.btnF12.Click += (object sender, System.Windows.RoutedEventArgs e) => {
				if (F12_Action != null) {
					F12_Action ();
				}
			};
		}

		/// <summary>
		/// propertyName must be one of the registered caption names, "F1_Text" through "F12_Text".
		/// Any other name, including a Tag or Icon name, is silently ignored.
		/// </summary>
		public void SetButtonVisible(string propertyName, bool bVisible)
		{
			Button btn = GetButtonByPropertyName (propertyName);
			if (btn != null)
				SetButtonVisible (btn, bVisible);
		}

		/// <summary>
		/// The keys are the exact strings passed to DependencyProperty.Register. Renaming a caption
		/// property without changing its case here leaves that button's visibility never updated.
		/// </summary>
		private Button GetButtonByPropertyName(string propertyNmae)
		{
			Button btn = null;
			switch (propertyNmae) 
			{
			case "F1_Text":
					btn = this.btnF1;
					break;
			case "F2_Text":
				btn = this.btnF2;
				break;
			case "F3_Text":
				btn = this.btnF3;
				break;
			case "F4_Text":
				btn = this.btnF4;
				break;
			case "F5_Text":
				btn = this.btnF5;
				break;
			case "F6_Text":
				btn = this.btnF6;
				break;
			case "F7_Text":
				btn = this.btnF7;
				break;
			case "F8_Text":
				btn = this.btnF8;
				break;
			case "F9_Text":
				btn = this.btnF9;
				break;
			case "F10_Text":
				btn = this.btnF10;
				break;
			case "F11_Text":
				btn = this.btnF11;
				break;
			case "F12_Text":
				btn = this.btnF12;
				break;
			}
			return btn;
		}

		/// <summary>
		/// Hidden keeps the button's layout slot in the horizontal StackPanel, so the remaining
		/// F-keys stay in place instead of closing up the gap.
		/// </summary>
		private static void SetButtonVisible(Control btn, bool bVisible)
		{
			if (!bVisible) {
				btn.Visibility = System.Windows.Visibility.Hidden;
			} else {
				btn.Visibility = System.Windows.Visibility.Visible;
			}
		}
	}
}
