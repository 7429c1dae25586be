/*
 * Bridges Unity to a Java helper class on Android through raw JNI calls, and exposes a
 * NativeSharing facade over it. HandShake must run first. It finds the current Unity activity,
 * constructs the Java helper with it, pins that instance with a global reference and caches three
 * method IDs. The share methods then convert the image bytes and strings to JNI values, call a
 * cached method on the pinned instance, and copy the returned Java string back into a managed
 * string.
 */
using System.Runtime.InteropServices;
using UnityEngine;

	public static class AndroidShare
	{
		/// <summary>
		/// Holds the global reference made in HandShake; it stays IntPtr.Zero until then, so every
		/// share call depends on HandShake having run.
		/// </summary>
		private static System.IntPtr JavaClassPtr;
		/// <summary>
		/// Method IDs cached by HandShake, each matched to the Java signature given there.
		/// </summary>
		private static int shareByteArrayToEmailID;
		private static int copyImageToClipboardID;
		private static int genericSendImageID;

		/// <summary>
		/// Attaches the calling thread to the Java VM; the methods below call it before invoking a
		/// Java method.
		/// </summary>
		[DllImport("jni")]
		public static extern int AttachCurrentThread();

		[DllImport("jni")]public static extern System.IntPtr FindClass([MarshalAs(UnmanagedType.LPStr)] string name);

		[DllImport("jni")] public static extern int GetStaticFieldID(System.IntPtr clazz, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string sig);
		[DllImport("jni")] public static extern System.IntPtr GetStaticObjectField(System.IntPtr clazz, int fieldID);

		[DllImport("jni")] public static extern int GetMethodID(System.IntPtr clazz, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string sig);
		[DllImport("jni")] public static extern System.IntPtr NewObject(System.IntPtr clazz, int methodID, System.IntPtr a);
		[DllImport("jni")] public static extern System.IntPtr NewGlobalRef(System.IntPtr obj);

		
		[DllImport("jni")] public static extern System.IntPtr NewStringUTF([MarshalAs(UnmanagedType.LPStr)] string bytes);

        [DllImport("jni")]
        public static extern System.IntPtr CallObjectMethod(System.IntPtr clazz, int methodID);

		/// <summary>
		/// These overloads differ only in how many object arguments follow the method ID.
		/// </summary>
		[DllImport("jni")] public static extern System.IntPtr CallObjectMethod(System.IntPtr clazz, int methodID, System.IntPtr a);
		[DllImport("jni")] public static extern System.IntPtr CallObjectMethod(System.IntPtr clazz, int methodID, System.IntPtr a, System.IntPtr b);
		[DllImport("jni")] public static extern System.IntPtr CallObjectMethod(System.IntPtr clazz, int methodID, System.IntPtr a, System.IntPtr b, System.IntPtr c);
		[DllImport("jni")] public static extern System.IntPtr CallObjectMethod(System.IntPtr clazz, int methodID, System.IntPtr a, System.IntPtr b, System.IntPtr c, System.IntPtr d);

		/// <summary>
		/// Copies a Java string into a native UTF-8 buffer that must be handed back with
		/// ReleaseStringUTFChars.
		/// </summary>
		[DllImport("jni")] public static extern System.IntPtr GetStringUTFChars(System.IntPtr jstring, int setToZero);
		[DllImport("jni")] public static extern void ReleaseStringUTFChars(System.IntPtr jstring, System.IntPtr utf);

		public static void HandShake()
		{
			AttachCurrentThread();

			System.IntPtr ClassUP = FindClass("com/unity3d/player/UnityPlayer");
			int CurrentActivityID = GetStaticFieldID(ClassUP, "currentActivity", "Landroid/app/Activity;");
			System.IntPtr CurrentActivityPtr = GetStaticObjectField(ClassUP, CurrentActivityID);
			System.IntPtr ClassPtr = FindClass("com/gameized/androidshare/AndroidJava");
			// Looks up the constructor that takes an Activity, so the helper is created bound to
			// the running activity.
			int initID = GetMethodID(ClassPtr, "<init>", "(Landroid/app/Activity;)V");
			System.IntPtr tempJavaClassPtr = NewObject(ClassPtr, initID, CurrentActivityPtr);
			// NewObject yields a local reference; the global reference keeps the instance usable
			// in later calls after this one returns.
			JavaClassPtr = NewGlobalRef(tempJavaClassPtr);

			// Each signature string must match its Java method exactly, or the ID lookup fails.
			shareByteArrayToEmailID = GetMethodID(ClassPtr, "ShareFromByteArrayToEmail", "([BLjava/lang/String;Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
			copyImageToClipboardID = GetMethodID(ClassPtr, "CopyByteArrayToClipboard", "([B)Ljava/lang/String;");
			genericSendImageID = GetMethodID (ClassPtr, "SendImageToApp","([BILjava/lang/String;)Ljava/lang/String;");
		}

		public static string SendEmail(byte[] image, string sender, string subject, string body)
		{
			System.IntPtr byteArray = AndroidJNIHelper.ConvertToJNIArray(image);
			System.IntPtr stringPtr = NewStringUTF(sender);
			System.IntPtr stringPtr2 = NewStringUTF(subject);
			System.IntPtr stringPtr3 = NewStringUTF(body);

			AttachCurrentThread();
			System.IntPtr answer = CallObjectMethod(JavaClassPtr, shareByteArrayToEmailID, byteArray, stringPtr, stringPtr2, stringPtr3);

			// The reply is read through the UTF chars buffer and then released, so the buffer does
			// not outlive this call.
			System.IntPtr answerStringPtr = GetStringUTFChars(answer, 0);
			string answerStr = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(answerStringPtr);
			ReleaseStringUTFChars(answer, answerStringPtr);
			return answerStr;
		}

		public static string CopyToClipboard(byte[] byteArray)
		{
			System.IntPtr jcloseup_array = AndroidJNIHelper.ConvertToJNIArray(byteArray);
			AttachCurrentThread();
			System.IntPtr answer = CallObjectMethod(JavaClassPtr, copyImageToClipboardID, jcloseup_array);

			System.IntPtr answerStringPtr = GetStringUTFChars(answer, 0);
			string answerStr = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(answerStringPtr);
			ReleaseStringUTFChars(answer, answerStringPtr);
			return answerStr;
		}

		public static string ShareToSocial(byte[] byteArray, string message, eApplicationType appType)
		{
			
			// typeToUse stays -1 for the clipboard case, which selects the one-argument call
			// below; Instagram, Facebook and Twitter pass 0, 1 and 2 to the shared SendImageToApp
			// method.
			int methodToUse = 0;
			int typeToUse = - 1;

			switch(appType){
				case eApplicationType.INSTAGRAM: methodToUse = genericSendImageID; typeToUse = 0; break;
				// The email method takes a sender, a subject and a body besides the byte array.
				case eApplicationType.EMAIL: return SendEmail(byteArray, "your@email.com", "", message);
				case eApplicationType.CLIPBOARD: methodToUse = copyImageToClipboardID; break;

				case eApplicationType.FACEBOOK: methodToUse = genericSendImageID; typeToUse = 1; break;
				case eApplicationType.TWITTER: methodToUse = genericSendImageID;  typeToUse = 2; break;
			}

			System.IntPtr jcloseup_array = AndroidJNIHelper.ConvertToJNIArray(byteArray);
			System.IntPtr stringPtr = NewStringUTF(message);
			AttachCurrentThread();

			System.IntPtr answer = System.IntPtr.Zero;
			if (typeToUse > -1) {
				// The type code fills the int slot that the Java signature declares after the byte
				// array.
				answer = CallObjectMethod (JavaClassPtr, methodToUse, jcloseup_array, new System.IntPtr(typeToUse), stringPtr);
			} else {
				answer = CallObjectMethod (JavaClassPtr, methodToUse, jcloseup_array);
			}
			System.IntPtr answerStringPtr = GetStringUTFChars(answer, 0);
			string answerStr = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(answerStringPtr);
			ReleaseStringUTFChars(answer, answerStringPtr);
			return answerStr;
		}
	}

	/// <summary>
	/// Forwards each call to AndroidShare, with the same method set as iOSShare.
	/// </summary>
	public static class NativeSharing
	{
		public static void HandShake()
		{
			AndroidShare.HandShake();
		}

		public static void PostToInstagram(string message, byte[] imageByteArr, int imageWidth, int imageHeight)
		{
			
			AndroidShare.ShareToSocial(imageByteArr, message, eApplicationType.INSTAGRAM);
		}

		public static void PostToTwitter(string message, byte[] imageByteArr, int imageWidth, int imageHeight)
		{
			AndroidShare.ShareToSocial(imageByteArr, message, eApplicationType.TWITTER);
		}

		public static void PostToFacebook(string message, byte[] imageByteArr, int imageWidth, int imageHeight)
		{
			AndroidShare.ShareToSocial(imageByteArr, message, eApplicationType.FACEBOOK);
		}

		public static void SendEmail(string subject, string message, byte[] imageByteArr, int imageWidth, int imageHeight)
		{
			// Uses the same fixed sender as ShareToSocial's email case; subject and message come
			// from the caller.
			AndroidShare.SendEmail(imageByteArr, "your@email.com", subject, message);
		}

		public static void Print(byte[] imageByteArr, int imageWidth, int imageHeight)
		{	
		}

		public static void Copy(byte[] imageByteArr, int imageWidth, int imageHeight)
		{
			AndroidShare.CopyToClipboard(imageByteArr);
		}
	}
