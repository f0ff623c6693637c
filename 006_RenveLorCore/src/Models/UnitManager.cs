/*
 * Holds the application's single UnitManager, which converts lengths between SC values and the
 * display unit and supplies per-unit input limits, step sizes, digit counts and labels. The
 * display unit is BaseUnit, read from the application settings when the instance is created and
 * changeable through its setter. Every conversion, range and step property reads BaseUnit on each
 * call, so assigning it takes effect immediately.
 */
namespace RenveLor.Core.Models
{
	using RenveLor.Resources.Strings;
	using ScanCanvas.Geometry;
	using static ScanCanvas.Geometry.UnitConverter;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// 单位管理
	/// </summary>
	public sealed class UnitManager
	{
		/// <summary>
		/// Created by the static initializer before Instance is first read, so
		/// ApplicationSettingManager.Instance.Setting must be usable by then; an exception there
		/// surfaces as TypeInitializationException on every later access to the type.
		/// </summary>
		static UnitManager instance = new UnitManager();

		///	<summary>
		///	PointとMM(mm)の換算比
		///	</summary>
		public const double pointUnit = 72;

		///	<summary>
		///	インチとmm(mm)の換算比
		///	</summary>
		public const double mmPerInch = 25.4;

		/// <summary>
		/// Private, so Instance is the only way to reach the manager.
		/// </summary>
		private UnitManager()
		{
			// The setting is read only here; a later change to the stored setting is not picked up
			// unless BaseUnit is assigned.
			BaseUnit = ApplicationSettingManager.Instance.Setting.Unit;

			//単位のリストを設定する。
			UnitCollection = new List<Unit>()
				{
					Unit.inch,
					Unit.mm,
				};
		}

		/// <summary>
		/// 単位管理の唯一インスタンスを取得する
		/// </summary>
		public static UnitManager Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// 基本となっている単位を取得する。
		/// </summary>
		public Unit BaseUnit { get; set; }

		/// <summary>
		/// データを表示単位に変換する
		/// </summary>
		/// <param name="value">SCの値</param>
		/// <returns>表示単位の値</returns>
		public double? ConvertUnitFromSC(double? value)
		{
			// Null passes through as null rather than being converted as 0.
			if (value.HasValue == false)
				return null;

			// Hands off to the non-nullable overload, which does the rounding.
			return ConvertUnitFromSC(value.Value);
		}

		/// <summary>
		/// 表示単位の値をSCの値に変換する
		/// </summary>
		/// <param name="value">表示単位の値</param>
		/// <returns>SCの値</returns>
		public double? ConvertUnitToSC(double? value)
		{
			// Same null pass-through as ConvertUnitFromSC(double?).
			if (value.HasValue == false)
				return null;

			return ConvertUnitToSC(value.Value);
		}

		/// <summary>
		/// データを表示単位に変換する
		/// </summary>
		/// <param name="value">SCの値</param>
		/// <returns>表示単位の値</returns>
		public double ConvertUnitFromSC(double value)
		{
			// Display values keep five decimals, e.g. 12.3456789 becomes 12.34568; the string
			// format used later, not this rounding, decides how many digits are shown.
			return Math.Round(value.FromSC(BaseUnit), 5);
		}

		/// <summary>
		/// データを基本の単位に変化する。
		/// </summary>
		/// <param name="value">表示単位の値</param>
		/// <returns>SCの値</returns>
		public double ConvertUnitToSC(double value)
		{
			// Values going back to SC are rounded to two decimals, coarser than the five kept on
			// the way out, so an SC value with more decimals does not survive a round trip
			// unchanged.
			return Math.Round(value.ToSC(BaseUnit), 2);
		}

		/// <summary>
		/// 原寸ピクセルの長を小数点の位によって、丸めて、単位を付けた長で表示する。
		/// </summary>
		/// <param name="pixel"></param>
		/// <returns></returns>
		public string GetLengthWithUnitFromPixel(double pixel)
		{
			// Uses the PixelToSC overload without a DPI, then shares the formatting overload.
			var sc = pixel.PixelToSC();
			return GetLengthWithUnitFromPixel(pixel, sc);
		}

		/// <summary>
		/// 原寸ピクセルの長を小数点の位によって、丸めて、単位を付けた長(外部のデータコントロールに合わせて)を取得
		/// </summary>
		/// <param name="pixel"></param>
		/// <returns></returns>
		public string GetLengthWithUnitFromPixel(double pixel, double scLength)
		{
			// The SC length is converted to the display unit and rounded to five decimals before
			// formatting.
			double sc = ConvertUnitFromSC(scLength);
			// Builds a format such as "{0:f1} {1}" for mm or "{0:f2} {1}" for inch from Decimal,
			// so 12.34568 shows as 12.3 in mm mode, followed by a space and the unit label; the
			// number uses the current culture's decimal separator.
			return string.Format("{0:f" + Decimal + "} {1}", sc, DisplayString);
		}

		/// <summary>
		/// 指定したDPIで換算されたpixelを小数点の位によって、丸めて、単位を付けた長で表示する。
		/// </summary>
		/// <param name="pixel"></param>
		/// <param name="dpi"></param>
		/// <returns></returns>
		public string GetLengthWithUnitFromPixel(double pixel, float dpi)
		{
			// Same as the single-argument overload but with an explicit DPI for the pixel-to-SC
			// step.
			var sc = pixel.PixelToSC(dpi);

			return GetLengthWithUnitFromPixel(pixel, sc);
		}

		/// <summary>
		/// ポイントをSCの値に変換する
		/// </summary>
		/// <param name="point">ポイント値</param>
		/// <returns>SCの値</returns>
		public double? ConvertPointToSC(double? point)
		{
			if (point.HasValue == false)
				return null;

			// Points become millimetres as point * 25.4 / 72, then SC, rounded to a whole number
			// with halves away from zero; e.g. 12 points is 12 * 25.4 / 72 ≈ 4.233 mm before
			// MMToSC.
			return Math.Round((point.Value * mmPerInch / pointUnit).MMToSC(), MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// SCの値をポイントに変換する
		/// </summary>
		/// <param name="sc">SCの値</param>
		/// <returns>ポイント値</returns>
		public double? ConvertPointFromSC(double? sc)
		{
			if (sc.HasValue == false)
				return null;

			// Inverse of ConvertPointToSC: SC to mm, then mm * 72 / 25.4, rounded to whole points;
			// e.g. 4.233 mm gives ≈ 12.0 and so 12 points.
			return Math.Round(sc.Value.SCToMM() * pointUnit / mmPerInch, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// tabボタンクリック時、各数値の調整する最小値。
		/// </summary>
		public double Step
		{
			get
			{
				// Every step and range property below switches the same way: Unit.mm and any unit
				// not listed share the mm value, and only Unit.inch differs.
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1;
					case Unit.inch:
						return 0.25;
					default:
						return 1;
				}
			}
		}

		/// <summary>
		/// tabボタンクリック時、各数値の調整する最小値。
		/// </summary>
		public double OffsetSpacingSetp
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 0.1;
					case Unit.inch:
						return 0.04;
					default:
						return 0.1;
				}
			}
		}

		/// <summary>
		/// tabボタンクリック時、各数値の調整する最小値。
		/// </summary>
		public double WeedingBoxSpacingStep
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 0.1;
					case Unit.inch:
						return 0.04;
					default:
						return 0.1;
				}
			}
		}

		/// <summary>
		/// tabボタンクリック時、各数値の調整する最小値。
		/// </summary>
		public double WeedingBoxLengthStep
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 0.1;
					case Unit.inch:
						return 0.04;
					default:
						return 0.1;
				}
			}
		}

		/// <summary>
		/// ラインストーンのスペース設定で使用するためのStep値
		/// </summary>
		public Double RhinestoneSpacingStep
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 0.1;
					case Unit.inch:
						// Rhinestone spacing moves in 0.01 inch steps, finer than the 0.04 inch of
						// the other spacing steps.
						return 0.01;
					default:
						return 0.1;
				}
			}
		}

		/// <summary>
		/// 図形を入力するときの最小値
		/// </summary>
		public double SizeMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1;
					case Unit.inch:
						return 0.04;
					default:
						return 1;
				}
			}
		}

		/// <summary>
		/// 図形を入力するときの最大値
		/// </summary>
		public double SizeMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 2000;
					case Unit.inch:
						return 599.81;
					default:
						return 2000;
				}
			}
		}

		/// <summary>
		/// Both position minimums describe the same length: -24 inch * 25.4 = -609.6 mm.
		/// </summary>
		const double positionMinInch = -24;
		const double positionMinMm = -609.6;

		/// <summary>
		/// 位置X編集ふりOnのフィールド編集時の最小値
		/// </summary>
		public double PositionXMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return positionMinMm;
					case Unit.inch:
						return positionMinInch;
					default:
						return positionMinMm;
				}
			}
		}

		/// <summary>
		/// 75 inch * 25.4 = 1905 mm, so the maximum position is the same in each unit.
		/// </summary>
		const double positionMaxInch = 75;
		const double positionMaxMm = 1905;

		/// <summary>
		/// 位置X編集ふりOnのフィールド編集時の最大値
		/// </summary>
		public double PositionXMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return positionMaxMm;
					case Unit.inch:
						return positionMaxInch;
					default:
						return positionMaxMm;
				}
			}
		}

		/// <summary>
		/// 位置Y編集ふりOnのフィールド編集時の最小値
		/// </summary>
		public double PositionYMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return positionMinMm;
					case Unit.inch:
						return positionMinInch;
					default:
						return positionMinMm;
				}
			}
		}

		/// <summary>
		/// 位置Y編集ふりOnのフィールド編集時の最大値
		/// </summary>
		public double PositionYMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return positionMaxMm;
					case Unit.inch:
						return positionMaxInch;
					default:
						return positionMaxMm;
				}
			}
		}

		/// <summary>
		/// 間隔編集ふりOnのフィールド編集時の最大値
		/// </summary>
		public double DistributeDistanceMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						// 254 mm is exactly 10 inch, matching the inch case.
						return 254;
					case Unit.inch:
						return 10;
					default:
						return 254;
				}
			}
		}

		/// <summary>
		/// 間隔編集ふりOnのフィールド編集時の最小値
		/// </summary>
		public double DistributeDistanceMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return -254;
					case Unit.inch:
						return -10;
					default:
						return -254;
				}
			}
		}

		/// <summary>
		/// 自由領域の大きさ最小値
		/// </summary>
		public double FreeAreaSizeMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						// 100 mm / 25.4 ≈ 3.937, given as 3.94 in the inch case.
						return 100;
					case Unit.inch:
						return 3.94;
					default:
						return 100;
				}
			}
		}

		/// <summary>
		/// 自由領域の幅最大値
		/// </summary>
		public double FreeAreaWidthMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						// 304.8 mm is exactly 12 inch, and the height maximum below, 609.6 mm, is
						// 24 inch.
						return 304.8;
					case Unit.inch:
						return 12;
					default:
						return 304.8;
				}
			}
		}

		/// <summary>
		/// 自由領域の高さ最大値
		/// </summary>
		public double FreeAreaHeightMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 609.6;
					case Unit.inch:
						return 24;
					default:
						return 609.6;
				}
			}
		}

		/// <summary>
		/// タイリング領域の幅最大値
		/// </summary>
		public double TilingAreaWidthMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1516.8;
					case Unit.inch:
						return 59.7;
					default:
						return 1516.8;
				}
			}
		}

		/// <summary>
		/// タイリング領域の高さ最大値
		/// </summary>
		public double TilingAreaHeightMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1791.3;
					case Unit.inch:
						return 70.5;
					default:
						return 1791.3;
				}
			}
		}

		/// <summary>
		/// ロールフィーダーの幅、高さ最小値
		/// </summary>
		public double RollFeederSizeMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						// 152.4 mm is 6 inch; the maximum below, 1828.8 mm, is 72 inch.
						return 152.4;
					case Unit.inch:
						return 6;
					default:
						return 152.4;
				}
			}
		}

		/// <summary>
		/// ロールフィーダーの幅、高さ最大値
		/// </summary>
		public double RollFeederSizeMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1828.8;
					case Unit.inch:
						return 72;
					default:
						return 1828.8;
				}
			}
		}

		/// <summary>
		/// グリッドの大きさ最小値
		/// </summary>
		public double GridSizeMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1;
					case Unit.inch:
						return 0.25;
					default:
						return 1;
				}
			}
		}

		/// <summary>
		/// グリッドの大きさ最大値
		/// </summary>
		public double GridSizeMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						// 50.8 mm is exactly 2 inch.
						return 50.8;
					case Unit.inch:
						return 2;
					default:
						return 50.8;
				}
			}
		}

		/// <summary>
		/// オフセットコードの設定最小値
		/// </summary>
		public double OffsetSpacingMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1;
					case Unit.inch:
						return 0.04;
					default:
						return 1;
				}
			}
		}

		/// <summary>
		/// オフセットコードの設定最大値
		/// </summary>
		public double OffsetSpacingMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 30;
					case Unit.inch:
						return 1.2;
					default:
						return 30;
				}
			}
		}

		/// <summary>
		/// ウィードボックス描画時の余白設定の最小値を取得する。
		/// </summary>
		public double WeedingBoxSpacingMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						// The spacing minimum is 0 in every unit, so each branch returns the same
						// value.
						return 0;
					case Unit.inch:
						return 0;
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// ウィードボックス描画時の余白設定の最大値を取得する。
		/// </summary>
		public double WeedingBoxSpacingMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 100;
					case Unit.inch:
						return 4;
					default:
						return 100;
				}
			}
		}

		/// <summary>
		/// ウィードボックス描画設定の図形……の最小値を取得する。
		/// </summary>
		public double WeedingBoxObjectSpacingMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1;
					case Unit.inch:
						return 0.04;
					default:
						return 1;
				}
			}
		}

		/// <summary>
		/// ウィードボックス描画設定の図形……の最大値を取得する。
		/// </summary>
		public double WeedingBoxObjectSpacingMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 20;
					case Unit.inch:
						return 0.8;
					default:
						return 20;
				}
			}
		}

		/// <summary>
		/// タイリング設定（オーバーラップ）の最小値を取得する。
		/// </summary>
		public double TilingOverlapMinValue
		{
			get
			{
				// The overlap minimum does not depend on BaseUnit.
				return 0;
			}
		}

		/// <summary>
		/// タイリング設定（オーバーラップ）の最大値を取得する。
		/// </summary>
		public double TilingOverlapMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 20;
					case Unit.inch:
						return 0.8;
					default:
						return 20;
				}
			}
		}

		/// <summary>
		/// タイリング設定（ウィード余白）の最小値を取得する。
		/// </summary>
		public double TilingWeedingSpacingMinValue
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// タイリング設定（ウィード余白）の最大値を取得する。
		/// </summary>
		public double TilingWeedingSpacingMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 20;
					case Unit.inch:
						return 0.8;
					default:
						return 20;
				}
			}
		}

		/// <summary>
		/// ラインストーンのスペースの最小値
		/// </summary>
		public double RhinestoneSpacingMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 0.3;
					case Unit.inch:
						return 0.02;
					default:
						return 0.3;
				}
			}
		}

		/// <summary>
		/// ラインストーンのスペースの規定値
		/// </summary>
		public double RhinestoneSpacingDefaultValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1;
					case Unit.inch:
						return 0.04;
					default:
						return 1;
				}
			}
		}


		/// <summary>
		/// ラインストーンのスペースの最大値
		/// </summary>
		public double RhinestoneSpacingMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 9.9;
					case Unit.inch:
						return 0.4;
					default:
						return 9.9;
				}
			}
		}

		/// <summary>
		/// 間隔編集ふりOnのフィールド編集時の最小値
		/// </summary>
		public double PierceSpacingMinValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 0.4;
					case Unit.inch:
						return 0.02;
					default:
						return 0.4;
				}
			}
		}

		/// <summary>
		/// 間隔編集ふりOnのフィールド編集時の最大値
		/// </summary>
		public double PierceSpacingMaxValue
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 10;
					case Unit.inch:
						return 0.4;
					default:
						return 10;
				}
			}
		}

		/// <summary>
		/// 表示するときの小数点の桁数を設定して、取得する。
		/// </summary>
		public double Decimal
		{
			// Digit count for the "f" format in GetLengthWithUnitFromPixel; being a double, it is
			// concatenated into the format string as "1" or "2".
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 1;
					case Unit.inch:
						return 2;
					default:
						return 1;
				}
			}
		}

		/// <summary>
		/// 図形を書く時、値が０になると描画されないようになることを防ぐため
		/// </summary>
		public double Epsilon
		{
			get
			{
				switch (BaseUnit)
				{
					case Unit.mm:
						return 0.1;
					case Unit.inch:
						return 0.01;
					default:
						return 0.1;
				}
			}
		}

		/// <summary>
		/// 単位のリスト
		/// </summary>
		public List<Unit> UnitCollection
		{
			// Filled once in the constructor with inch then mm; the private setter stops callers
			// from replacing the list but not from changing its contents.
			get;
			private set;
		}
		/// <summary>
		/// 単位の文字列を取得する。
		/// </summary>
		/// <param name="unit">単位</param>
		/// <returns>単位の文字列</returns>
		public string GetDisplayString(Unit unit)
		{
			//inchの場合
			if (unit == Unit.inch)
			{
				return Resources.LABEL_UNIT_INCH;
			}
			//inchの場合以外は、常にmmを返す
			else
			{
				return Resources.LABEL_UNIT_MM;
			}
		}

		/// <summary>
		/// 単位の詳しい文字列を取得する。
		/// </summary>
		/// <param name="unit">単位</param>
		/// <returns>単位の詳しい文字列</returns>
		public string GetDisplayLongString(Unit unit)
		{
			//inchの場合
			if (unit == Unit.inch)
			{
				return Resources.DISPLAY_MENU_CHANGE_UNIT_INCH;
			}
			//inchの場合以外は、常にmmを返す
			else
			{
				return Resources.DISPLAY_MENU_CHANGE_UNIT_MM;
			}
		}

		/// <summary>
		/// 表示するときの単位を取得する。
		/// </summary>
		public string DisplayString
		{
			// Resolves the label for the current BaseUnit on each read, so it follows any change
			// to BaseUnit.
			get { return GetDisplayString(BaseUnit); }
		}
	}
}
