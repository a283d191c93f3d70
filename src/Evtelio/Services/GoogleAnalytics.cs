/*
 * Sends analytics events through the LogEvent method of the GoogleAnalyticsV4 base class. The
 * constructor stores the newest instance in a static field, so the static Event methods can log
 * from anywhere without holding a reference. Each Event method builds one EventHitBuilder hit from
 * a fixed category and action. Most add a label such as a video, store or item id, and stop and
 * cancel events also attach a numeric value. Nothing is sent until an instance has been
 * constructed.
 */
using System;
using UnityEngine;

namespace Evtelio.Services {
	public class GoogleAnalytics : GoogleAnalyticsV4 {
		/// <summary>
		/// Holds the most recently constructed instance, and every Event method sends through it. A
		/// later instance replaces an earlier one, and only some Event methods check it for null
		/// before logging.
		/// </summary>
		static GoogleAnalytics self;
	
		public GoogleAnalytics() {
			self = this;
		}
		
		/// <summary>
		/// The four playback categories separate flat and VR playback of full videos and trailers,
		/// so one Play or Stop action is reported under four different categories.
		/// </summary>
		static string Video2DCategory = "Video2D";
		static string VideoVRCategory = "VideoVR";
		static string TrailerCategory = "Trailer";
		static string TrailerVRCategory = "TrailerVR";

		/// <summary>
		/// Categories for store, startup and review events, paired below with the Buy, Canceled,
		/// Delete, Restore, PreloadAssets and Rating actions.
		/// </summary>
		static string TicketCategory = "Ticket";
		static string VideoCategory = "Video";
		static string VoucherCategory = "Voucher";
		static string PurchaseCategory = "Purchase";
		static string StartupCategory = "Startup";
		static string AppReviewCategory = "AppReview";

		/// <summary>
		/// Play and Stop are shared by all four playback categories, and only the Stop events carry
		/// a value.
		/// </summary>
		static string PlayVideoAction = "Play";
		static string StopVideoAction = "Stop";

		static string BuyAction = "Buy";
		static string StopAction = "Canceled";
		static string DeleteVoucherAction = "Delete";
		static string RestorePurchasesAction = "Restore";
		static string PreloadAssetsAction = "PreloadAssets";
		static string RatingAction = "Rating";

		/// <summary>
		/// Fixed labels for events that have no per-item identifier to report.
		/// </summary>
		static string NoFeedbackLabel = "NoFeedback";
		static string NoRatingLabel = "NoRating";
		static string PreloadFailedLabel = "PreloadingFailed";

		/// <summary>
		/// Static entry points grouped by area. Each one builds a single hit with a category and an
		/// action, and most add a label, so callers never need the instance itself.
		/// </summary>
		public static class Event{

			// Video
			public static void PlayVideo (string videoId) {
				// The label is the video id, so plays of the same video group together under the
				// Video2D category.
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(Video2DCategory)
					              .SetEventAction(PlayVideoAction)
					              .SetEventLabel(videoId));
			}

			public static void PlayVideoVR (string videoId) {
				self.LogEvent(new EventHitBuilder()
					.SetEventCategory(VideoVRCategory)
					.SetEventAction(PlayVideoAction)
					.SetEventLabel(videoId));
			}



			public static void PlayTrailer (string videoId) {
				self.LogEvent(new EventHitBuilder()
					.SetEventCategory(TrailerCategory)
					.SetEventAction(PlayVideoAction)
					.SetEventLabel(videoId));
			}

			public static void PlayTrailerVR (string videoId) {
				self.LogEvent(new EventHitBuilder()
					.SetEventCategory(TrailerVRCategory)
					.SetEventAction(PlayVideoAction)
					.SetEventLabel(videoId));
			}


			public static void StopVideo (string videoId, TimeSpan duration) {
				// The value is the watched time in whole seconds. Convert.ToInt64 rounds the
				// double to the nearest integer with ties to even, so 90.6 s gives 91 and 2.5 s
				// gives 2.
				self.LogEvent(new EventHitBuilder()
					.SetEventCategory(Video2DCategory)
					.SetEventAction(StopVideoAction)
					.SetEventLabel(videoId)
					.SetEventValue(Convert.ToInt64(duration.TotalSeconds)));
			}

			public static void StopVideoVR (string videoId, TimeSpan duration) {
				// Returns without logging when no instance exists yet, so a stop reported before
				// setup is dropped instead of sent.
				if (self == null)
					return;
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(VideoVRCategory)
					              .SetEventAction(StopVideoAction)
					              .SetEventLabel(videoId)
						          .SetEventValue(Convert.ToInt64(duration.TotalSeconds)));
			}

			public static void StopTrailer (string videoId, TimeSpan duration) {
				self.LogEvent(new EventHitBuilder()
					.SetEventCategory(TrailerCategory)
					.SetEventAction(StopVideoAction)
					.SetEventLabel(videoId)
					.SetEventValue(Convert.ToInt64(duration.TotalSeconds)));
			}

			public static void StopTrailerVR (string videoId, TimeSpan duration) {
				if (self == null)
					return;
				self.LogEvent(new EventHitBuilder()
					.SetEventCategory(TrailerVRCategory)
					.SetEventAction(StopVideoAction)
					.SetEventLabel(videoId)
					.SetEventValue(Convert.ToInt64(duration.TotalSeconds)));
			}

			// # Store
			public static void BuyTicketSucceeded (string storeId, string ticketId, string transID) {
				if (self == null)
					return;
				// The label joins the store and item ids with a spaced dash, so "s1" and "t7" give
				// "s1 - t7". A successful purchase carries no value.
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(TicketCategory)
					              .SetEventAction(BuyAction)
					              .SetEventLabel(storeId + " - " + ticketId));
			}

			public static void BuyTicketCanceled (string storeId, string ticketId, int errorCode) {
				if (self == null)
					return;
				// A canceled purchase reuses the Buy label format and reports the store error code
				// as the event value, so codes can be counted per item.
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(TicketCategory)
					              .SetEventAction(StopAction)
					              .SetEventLabel(storeId + " - " + ticketId)
					              .SetEventValue(errorCode));
			}

			public static void BuyVideoSucceeded (string storeId, string videoId) {
				if (self == null)
					return;
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(VideoCategory)
					              .SetEventAction(BuyAction)
					              .SetEventLabel(storeId + " - " + videoId));
			}

			public static void BuyVideoCanceled (string storeId, string videoId, int errorCode) {
				if (self == null)
					return;
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(VideoCategory)
					              .SetEventAction(StopAction)
					              .SetEventLabel(storeId + " - " + videoId)
					              .SetEventValue(errorCode));
			}

			public static void DeleteBoughtVoucher (string voucherId) {
				if (self == null)
					return;
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(VoucherCategory)
					              .SetEventAction(DeleteVoucherAction)
					              .SetEventLabel(voucherId));
			}
			public static void RestoreTransaction () {
				if (self == null)
					return;
				// Restore events carry neither a label nor a value, so only their count is
				// recorded.
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(PurchaseCategory)
					              .SetEventAction(RestorePurchasesAction));
			}

			// # Startup
			public static void PreloadAssetsFailed () {
				if (self == null)
					return;
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(StartupCategory)
					              .SetEventAction(PreloadAssetsAction)
					              .SetEventLabel(PreloadFailedLabel));
			}

			// # AppReview
			public static void AppReviewWithNoFeedback () {
				if (self == null)
					return;
				// Both review events share the same category and action and differ only in label:
				// NoFeedback here and NoRating below.
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(AppReviewCategory)
					              .SetEventAction(RatingAction)
					              .SetEventLabel(NoFeedbackLabel));
			}

			public static void AppReviewLikedButNoRating () {
				if (self == null)
					return;
				self.LogEvent(new EventHitBuilder()
					              .SetEventCategory(AppReviewCategory)
					              .SetEventAction(RatingAction)
					              .SetEventLabel(NoRatingLabel));
			}
		}
	}
}
