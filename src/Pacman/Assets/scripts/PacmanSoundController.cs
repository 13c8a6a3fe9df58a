/*
 * Plays effects and music through the AudioSources on this object, addressed by their index in
 * sources in the order GetComponents returns them. myStart must run first: it fills sources, sets
 * every volume to 0.5 except index 1 at 0.2, and starts index 0. playSe and playBgm play only when
 * the matching user setting is on; the switch methods swap tracks for game events.
 */
using UnityEngine;

public class PacmanSoundController : MonoBehaviour {
	
	public	AudioSource[] sources;
	
	private bool	timeLimitSe;
	
	public	void myStart () {
		sources = gameObject.GetComponents<AudioSource>();
		foreach( AudioSource source in sources ) {
			source.volume = 0.5f;
		}
		sources [1].volume = 0.2f;

		timeLimitSe = false;
		//バックグラウンドサウンドを鳴らすはじめる
		switchPlayBgm(0);
	}
	
	//SEを鳴らす処理
	public void playSe(int  index){
		if(UserSettings.IsSEOn){
			sources[index].Play ();
		}
	}
	//Bgmを鳴らす処理
	public void playBgm(int index){
		if(UserSettings.IsBGMOn){
			sources[index].Play ();
		}
	}
	
	//ＳＥを止める処理
	public void stopSe(int index){
		sources[index].Stop ();
	}
	//Bgmを止める処理
	public void stopBgm(int index){
		sources[index].Stop ();
	}
	
	//パワークッキーの効果終了２秒前の処理
	public void switchPowerCookieLimit(){
		// The swap happens only once: after index 6 starts, this check fails, so the per-frame
		// calls from PacmanMove have no further effect.
		if(sources[5].isPlaying && !sources[6].isPlaying){
			stopSe(5);
			playSe(6);
		}
	}
	
	//パワークッキーの効果終了の処理
	public void switchBgm(){
		if(sources[6].isPlaying){
			stopSe(6);
			playBgm(1);
		}
	}
	
	//TimeUpの処理
	public void switchTimeLimit() {
		// timeLimitSe lets the time-up sound play only once per myStart, even though
		// PacmanTimeCount calls this every frame under 10 s.
		if (!sources[11].isPlaying && !timeLimitSe) {
			playSe(11);
			timeLimitSe = true;
		}
	}

	//パックマンが死んだ時の処理
	public void switchDeadPacman(){
		// Every source is stopped before the death sound, including the music.
		foreach( AudioSource source in sources ) {
			source.Stop();
		}
		playSe(8);
	}

	//クリアーした時に流れる音楽
	public void switchCongratulations(){
		foreach( AudioSource source in sources ) {
			source.Stop();
		}
		playSe(9);
	}
	
	//パワークッキー効果中に流れるＢＧＭ
	public void switchPowerCookie(){
		if(!sources[5].isPlaying){
			stopSe(1);
			stopSe(6);
			playBgm(5);
		}
	}
	
	public void stopAll() {
		foreach( AudioSource source in sources ) {
			source.Stop();
		}
	}
	
	public void switchPlayBgm(int playIndex){
		if(!sources[playIndex].isPlaying){
			playBgm(playIndex);
		}
	}

	public void switchStopBgm(int playIndex){
		if(sources[playIndex].isPlaying){
			stopBgm(playIndex);
		}
	}
}
