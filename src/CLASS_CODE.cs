/*
 * Integer codes for the screen classes, title and game, plus a negative value meaning that none is
 * set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace MassBreakers {
	internal enum CLASS_CODE {
		NoClass = -1,		// 引数未設定。
		TitleClass = 0,		// タイトル画面用。
		GameClass = 1,		// ゲーム用。
	};
}
