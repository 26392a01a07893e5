/*
 * Counts frames over windows of f_UpdateInterval real seconds, unaffected by Time.timeScale, and
 * draws the last window's average as a red label at the top centre of the screen; it shows 0.00
 * until the first window closes.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour {
	#region 定义变量
	public float f_UpdateInterval = 1;    //计算FPS的间隔时间，1s计算一次
	private float f_LastInterval;   //上一次计算FPS的时间。
	private int i_Frames;     //计算周期内的总帧数
	private float f_Fps;     //计算间隔时间内的FPS

	public Font customFont;   //设置字体
	public Texture2D bgTex;  //背景图
	private string text;    //fps的Text
	private GUIStyle style;   //UI的风格，可根据需要自己添加
	#endregion

	#region 初始化
	void Start () {
		f_LastInterval = Time.realtimeSinceStartup;
		i_Frames = 0;	
		style=new GUIStyle();
		style.normal.background=bgTex;
		style.normal.textColor=Color.red;
		style.alignment=TextAnchor.UpperCenter;
		style.font=customFont;
		style.fontSize=20;
	}
	#endregion

	#region OnGUI更新
	void OnGUI() {
		// A 200-wide box centred horizontally, e.g. on a 1080-pixel screen x = 540 - 100 = 440.
		Rect rect=new Rect(Screen.width*0.5f-100f,0f,200,200);
		GUI.Label(rect,"FPS:"+f_Fps.ToString("f2"),style);
	}
	#endregion

	#region Update统计次数
	void Update () {
		//执行一次Update()，把帧数加1,计算出这个periodFrames时间内的帧数
		++i_Frames;
		//当事件超过了f_UpdateInterval，计算一次FPS
		if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval) {
			//计算间隔时间内的FPS,用Frames统计的帧数除以时间得到FPS
			f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);      
			i_Frames = 0;  //Frame置0
			f_LastInterval = Time.realtimeSinceStartup;  //把计算FPS的每个时间段的末尾时间赋值给下一个时间段开始的时间 
		}
		text="FPS:"+f_Fps.ToString("f2");
	}
	#endregion
}
