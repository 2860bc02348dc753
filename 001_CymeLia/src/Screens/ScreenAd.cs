/*
 * An overlay screen shows one ad as a framed button over a dimmed background, with a close button.
 * LoadContent starts a background task that fetches the ad details as JSON and then downloads the
 * image. Update polls that task. When it returns false, Update falls back to a bundled image and
 * link, then enables the button. Clicking the ad logs its id and opens the link. Closing plays a
 * sound and pops the screen, and End disposes the ad texture.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using DraviRia.Utils;

using Android.App;

using Android.Content;
using Android.Text.Util;

using System.Json;

using System.Net;
using System.IO;
using System.Threading.Tasks;

namespace CymeLia.Screens
{
    public class ScreenAd : GTScreen
    {
        /// <summary>
        /// Sent as the app_key query parameter of the ad request in GetAdDynamically.
        /// </summary>
        private const string m_app_key = "YOUR_APP_KEY";

        GTImage m_background;
        GTImage m_adFrame;

		GTButton m_ad;

        SoundEffect m_sndBack;

        /* ad */
        private Texture2D m_adImage;
        /// <summary>
        /// The link and id are written by the background task on success or by Update's fallback,
        /// and read by OnAdClick.
        /// </summary>
        private string m_adLink;
        private int m_adId;
        /// <summary>
        /// Stays non-null until Update has applied its result, and is then cleared so the result is
        /// applied only once.
        /// </summary>
        private Task<bool> m_adRequest;

        public ScreenAd(ContentManager p_content, GraphicsDevice p_device) : base(p_content,p_device)
		{
		}

        public override bool BlockDraw
        {
            get
            {
                return false;
            }
        }

        public override void LoadContent()
        {
            // The ad is asked for off the game thread, so a slow server does not stop the game;
            // Update shows it, or the built-in one, once the request has ended.
            m_adRequest = Task.Run(() => GetAdDynamically());


            m_background = new GTImage(m_content.Load<Texture2D>("Images/" + "tile.jpg"));
            m_background.Size = new Vector2(BPGame.ScreenWidth, BPGame.ScreenHeight);
            // Scaling Color.Black by .5 halves its alpha as well, giving a half-transparent dark
            // layer over whatever is drawn beneath.
            m_background.Tint = Color.Black * .5f;
            AddChild(m_background);



            m_ad = new GTButton();
            // Kept disabled until Update gives it an image, so a click cannot happen before
            // m_adLink is set.
            m_ad.Enabled = false;
            m_ad.HighlightColor = Color.White;
            m_ad.Size = new Vector2(510,717);
            m_ad.Anchor = Anchor.Center;
            m_ad.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 2f);
            AddChild(m_ad);
            m_ad.EvtClick += OnAdClick;



            m_adFrame = new GTImage(m_content.Load<Texture2D>("Images/Menu/" + "Ad/ad_frame.png"));
            m_adFrame.Size = new Vector2(560,772);
            m_adFrame.Anchor = Anchor.Center;
            m_adFrame.LocalPosition = new Vector3(BPGame.ScreenWidth / 2, BPGame.ScreenHeight / 2, 3f);
            AddChild(m_adFrame);



            GTButton btnBack = new GTButton();
			btnBack.SetImage(m_content.Load<Texture2D>("Images/Menu/" + "Ad/close_button_default.png"), GTButton.ButtonState.Normal);
            btnBack.SetImage(m_content.Load<Texture2D>("Images/Menu/" + "Ad/close_button_active.png"), GTButton.ButtonState.Active);
            btnBack.Size = new Vector2(92, 93);
            btnBack.Anchor = Anchor.TopRight;
            m_adFrame.AddChild(btnBack);
            // The close button is a child of the frame, so its position is relative to the frame's
            // centre: x = 560/2 + 20 = 300 and y = -386, which puts it at the frame's top-right
            // corner.
            btnBack.LocalPosition = new Vector3(m_adFrame.Size.X / 2 + 20, -m_adFrame.Size.Y / 2, 4f);
            btnBack.EvtClick += OnBtnBackClick;



			if (!GTDeviceInfo.IsTablet)
            {
                // On the 480-wide phone layout the 560×772 frame scaled by .75 becomes 420×579,
                // which fits the width.
                m_adFrame.LocalScaleF = .75f;
                m_ad.LocalScaleF = .75f;
            }

            m_sndBack = m_content.Load<SoundEffect>("Audio/" + "back_button");
        }

        public override void Initialize()
		{
        }

        public override void Update(GameTime gameTime)
        {
            // IsCompleted is polled every frame, so reading Result here does not block the game
            // thread.
            if (m_adRequest != null && m_adRequest.IsCompleted)
            {
                // After a failed image download the task may already have set m_adId and m_adLink,
                // so all three values are replaced together.
                if( !m_adRequest.Result ) {
                    m_adLink = "http://www.comics.example";
                    m_adImage = m_content.Load<Texture2D>("Images/Menu/" + "Ad/iprank_dandy.png");
                    m_adId = 0;
                }
                m_ad.SetImage(m_adImage, GTButton.ButtonState.Normal);
                m_ad.Enabled = true;
                m_adRequest = null;
            }
            base.Update(gameTime);
        }

        public override void End()
        {
            base.End();
            // A served ad's texture is not the content manager's, so it is disposed here.
            if (m_adImage != null)
                m_adImage.Dispose();
        }


        public override void Draw(GameTime gameTime)
		{
			// The scale matrix maps design coordinates onto the screen by BPGame.Scale, matching
			// the scale Main worked out.
			m_spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, Matrix.CreateScale(BPGame.Scale) );
			Draw(m_spriteBatch);
			m_spriteBatch.End();
        }
        
        private void OnBtnBackClick(object sender, EventArgs e)
        {
            m_sndBack.Play();
            m_screenManager.PopScreen();
        }

        private void OnAdClick(object sender, EventArgs e)
        {
            // The ad id is sent with the click event; it is 0 when the bundled fallback ad is
            // shown.
            Dictionary<string, object> adParam = new Dictionary<string, object>();
            adParam.Add("ad_id", m_adId);
            FlurryClient.Instance.LogEvent("AdClicked", adParam);

            // An ActionView intent with a web URI lets Android open the link in whichever app
            // handles web addresses.
            Android.Net.Uri uri = Android.Net.Uri.Parse( m_adLink);
            Intent intent = new Intent( Intent.ActionView, uri);
            Microsoft.Xna.Framework.Game.Activity.StartActivity( intent );
        }

        /// <summary>
        /// Runs on the thread pool. It returns true only when the response parses and both URLs are
        /// absolute http or https. The id must also parse as an int and the image must download.
        /// Any exception inside the try is logged and turns into false.
        /// </summary>
        private bool GetAdDynamically()
        {
            String url = "http://www.adserver.example/clymene/fetch.php?action=get_ad&app_key=" + m_app_key;
            Uri uri = new Uri(url);
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
                request.ContentType = "text/json";
                request.Method = "GET";
                // The timeout is in milliseconds, so GetResponse gives up after 10 seconds.
                request.Timeout = 10000;
                using (WebResponse response = request.GetResponse())
                {
                    if (response != null)
                    {
                        string outResponse = string.Empty;
                        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        {
                            outResponse = reader.ReadToEnd();

                            string[] keyAndValue = DeserializeJson(outResponse);

                            // Both URLs are checked before any field is written, so a bad link or
                            // image address leaves the previous values untouched.
                            if (!IsWebUrl(keyAndValue[1]) || !IsWebUrl(keyAndValue[2]))
                                return false;

                            // int.Parse throws on a non-numeric id, so the catch returns false
                            // before m_adLink is written.
                            m_adId = int.Parse(keyAndValue[0]);
                            m_adLink = keyAndValue[1];
                            String imgUrl = keyAndValue[2];

                            // By this point m_adId and m_adLink are already set; if the image
                            // fails, Update's fallback overwrites them.
                            return LoadImageFromWeb(imgUrl);



                        }
                    }
                    else
                        throw new WebException("Error while connecting.", WebExceptionStatus.UnknownError);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        private bool LoadImageFromWeb( String p_url)
        {
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(p_url);
                request.Method = "GET";
                request.Timeout = 10000;
                using (WebResponse response = request.GetResponse())
                {
                    if (response != null)
                    {
                        // The texture is decoded straight from the response stream. It is not
                        // loaded through the content manager, so End disposes it.
                        m_adImage = Texture2D.FromStream(m_device, response.GetResponseStream() );
                        return true;
                    }
                    else
                        throw new WebException("Error while connecting.", WebExceptionStatus.UnknownError);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        private static bool IsWebUrl(string p_url)
        {
            Uri parsed;
            return Uri.TryCreate(p_url, UriKind.Absolute, out parsed)
                && (parsed.Scheme == Uri.UriSchemeHttp || parsed.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Returns the id, link and image values in that fixed order, which GetAdDynamically reads
        /// by index 0, 1 and 2.
        /// </summary>
        private static string[] DeserializeJson(string p_jsonString)
        {
            // Parse the JSON string
            JsonValue value = JsonValue.Parse(p_jsonString);

            // Extract value
            String id = (String)value["id"];
            String link = (String)value["link"];
            String img = (String)value["image"];

            return new String[] { id, link, img };
        }

    }
}
