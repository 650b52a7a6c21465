namespace NewTunesGo.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((object.ReferenceEquals(resourceMan, null)))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NewTunesGo.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap android5_step1
		{
			get
			{
				object obj = ResourceManager.GetObject("android5_step1", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap android5_step2
		{
			get
			{
				object obj = ResourceManager.GetObject("android5_step2", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap android5_step3
		{
			get
			{
				object obj = ResourceManager.GetObject("android5_step3", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap android5_step4
		{
			get
			{
				object obj = ResourceManager.GetObject("android5_step4", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap android5_step5
		{
			get
			{
				object obj = ResourceManager.GetObject("android5_step5", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap FlagGermany
		{
			get
			{
				object obj = ResourceManager.GetObject("de", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap DefaultAndroidPhone
		{
			get
			{
				object obj = ResourceManager.GetObject("DefaultAndroidPhone", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap FlagEgypt
		{
			get
			{
				object obj = ResourceManager.GetObject("eg", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap FlagSpain
		{
			get
			{
				object obj = ResourceManager.GetObject("es", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap FlagFrance
		{
			get
			{
				object obj = ResourceManager.GetObject("fr", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap FlagItaly
		{
			get
			{
				object obj = ResourceManager.GetObject("it", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap FlagJapan
		{
			get
			{
				object obj = ResourceManager.GetObject("jp", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap FlagPortugal
		{
			get
			{
				object obj = ResourceManager.GetObject("pt", resourceCulture);
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized resource of type System.Drawing.Bitmap.
		/// </summary>
		internal static global::System.Drawing.Bitmap tunesgo_Record0
		{
			get
			{
				object obj = null;
				try { obj = ResourceManager.GetObject("tunesgo_Record0", resourceCulture); } catch (global::System.Resources.MissingManifestResourceException) { } // no .resx came with the source: no image
				return ((global::System.Drawing.Bitmap)(obj));
			}
		}
	}
}
