#pragma warning disable 1591

namespace com.calsavo.CoolBTTPrinter
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
		}
		
		public partial class Attribute
		{
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int Icon = 2130837504;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f05000d
			public const int BoldFont = 2131034125;
			
			// aapt resource value: 0x7f050006
			public const int Commands = 2131034118;
			
			// aapt resource value: 0x7f05001a
			public const int ContrastSliders = 2131034138;
			
			// aapt resource value: 0x7f050005
			public const int Devices = 2131034117;
			
			// aapt resource value: 0x7f05000f
			public const int DoubleHeight = 2131034127;
			
			// aapt resource value: 0x7f05000e
			public const int DoubleWidth = 2131034126;
			
			// aapt resource value: 0x7f050019
			public const int HighpassAdd = 2131034137;
			
			// aapt resource value: 0x7f050017
			public const int LowpassAdd = 2131034135;
			
			// aapt resource value: 0x7f05001f
			public const int Notepad_Main = 2131034143;
			
			// aapt resource value: 0x7f050021
			public const int Notepad_Send = 2131034145;
			
			// aapt resource value: 0x7f050020
			public const int Notepad_Text = 2131034144;
			
			// aapt resource value: 0x7f050012
			public const int NumberData = 2131034130;
			
			// aapt resource value: 0x7f050014
			public const int PickImage = 2131034132;
			
			// aapt resource value: 0x7f05001b
			public const int PreviewPanel = 2131034139;
			
			// aapt resource value: 0x7f05001c
			public const int PreviewRender = 2131034140;
			
			// aapt resource value: 0x7f05001e
			public const int PrintImage = 2131034142;
			
			// aapt resource value: 0x7f05001d
			public const int ResizeBar = 2131034141;
			
			// aapt resource value: 0x7f050001
			public const int RootView = 2131034113;
			
			// aapt resource value: 0x7f050003
			public const int ScanDevices = 2131034115;
			
			// aapt resource value: 0x7f050008
			public const int SelPrinterBox = 2131034120;
			
			// aapt resource value: 0x7f050002
			public const int SelectDevice = 2131034114;
			
			// aapt resource value: 0x7f050013
			public const int SendNumber = 2131034131;
			
			// aapt resource value: 0x7f050011
			public const int SendText = 2131034129;
			
			// aapt resource value: 0x7f05000c
			public const int SmallFont = 2131034124;
			
			// aapt resource value: 0x7f05000a
			public const int TextData = 2131034122;
			
			// aapt resource value: 0x7f050010
			public const int Underline = 2131034128;
			
			// aapt resource value: 0x7f050015
			public const int linearLayout1 = 2131034133;
			
			// aapt resource value: 0x7f05000b
			public const int linearLayout2 = 2131034123;
			
			// aapt resource value: 0x7f050016
			public const int relativeLayout1 = 2131034134;
			
			// aapt resource value: 0x7f050000
			public const int scrollView1 = 2131034112;
			
			// aapt resource value: 0x7f050004
			public const int textView1 = 2131034116;
			
			// aapt resource value: 0x7f050007
			public const int textView2 = 2131034119;
			
			// aapt resource value: 0x7f050009
			public const int textView3 = 2131034121;
			
			// aapt resource value: 0x7f050018
			public const int textView4 = 2131034136;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int Main = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int Notepad = 2130903041;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class String
		{
			
			// aapt resource value: 0x7f040000
			public const int ApplicationName = 2130968576;
			
			// aapt resource value: 0x7f040004
			public const int Commands = 2130968580;
			
			// aapt resource value: 0x7f040009
			public const int ContrastTxt = 2130968585;
			
			// aapt resource value: 0x7f040002
			public const int Devices = 2130968578;
			
			// aapt resource value: 0x7f040007
			public const int PickImage = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int PrintImage = 2130968584;
			
			// aapt resource value: 0x7f040003
			public const int Printer = 2130968579;
			
			// aapt resource value: 0x7f040001
			public const int Scan = 2130968577;
			
			// aapt resource value: 0x7f040006
			public const int SndNum = 2130968582;
			
			// aapt resource value: 0x7f040005
			public const int SndTxt = 2130968581;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
