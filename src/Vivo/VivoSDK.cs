using UnityEngine;

namespace Vivo
{
    public class AdError
    {
        private int code;
        private string msg;

        /**
		 * <p>get error from AndroidJavaObject
		 * 
		 * @param proxy the object to retrieve error from
		 */
        internal AdError(AndroidJavaObject proxy)
        {
            this.code = proxy.Call<int>("getCode");
            this.msg = proxy.Call<string>("getMsg");
        }

        /**
		 * generate error directly from int error code and a message
		 * @param errCode error code defined by adsdk
		 * @param msg message provided by adsdk
		 */
        internal AdError(int errCode, string msg)
        {
            this.code = errCode;
            this.msg = msg;
        }


        internal AdError()
        {
        }


        public int GetErrorCode()
        {
            return code;
        }

        public string GetErrorMsg()
        {
            return msg;
        }

    }


    /**
	 * adsdk's listener for video ad's behavior
	 */
    public interface IVideoAdListener
    {

        /**
		 * callback of ad ready
		 */
        void onAdReady();

        /**
		 * callback of ad failed
		 * 
		 * @param error reason
		 */
        void onAdFailed(AdError error);

        /**
		 * callback of ad click
		 */
        void onAdClick();

        /**
		 * callback of ad show
		 */
        void onAdShow();

        /**
		 * callback of ad close
		 */
        void onAdClose();
    }

    public interface IMediaListener
    {
        /**
         * 开始播放视频
         */
        void onVideoStart();

        /**
         * 视频播放失败
         *
         * @param error 错误信息
         */
        void onVideoError(AdError error);

        /**
         * 视频暂停
         */
        void onVideoPause();

        /**
         * 视频开始播放
         */
        void onVideoPlay();

        /**
         * 视频播放完成
         */
        void onVideoCompletion();
    }
}
