namespace RenveLor.Core.Services
{
    /// <summary>
    /// 色選択のダイアログを生成します。<br/>
    /// </summary>
    public interface IColorPickerService
    {
        /// <summary>
        /// 色選択のダイアログを生成します。<br/>
        /// 呼び出す度にアプリケーション予約領域のの色情報(static領域)が書き換えられるため、<br/>
        /// 戻り値が必須です。
        /// </summary>
        /// <param name="valueARGB">排他的な色情報を32bit unsigned での色情報を格納する</param>
        /// <param name="initialARGB">Choose a color from the Color Chooser</param>
        /// <returns>結果</returns>
        bool ShowColorPicker(out uint valueARGB, uint initialARGB);
    }
}
