/*
 * Mirrors one selected answer as two child values, a string key and an enum answer type; both
 * getters dereference children that exist only after SetupChildren has run.
 */
using UnityEngine;

using MfUnity;
using MfUnity.Extensions;
using MfUnity.Localization;
using MfUnity.Util;

using Game;
using Firebase;


public class PlayerSelectedOptionInstance : FirebaseClassObject
{
	public FirebaseSingleValue<string> AnswerKeyFirebase;
	public FirebaseSingleEnumValue<AnswerTypes> AnswerTypeFirebase;

	public string AnswerKey { get { return AnswerKeyFirebase.Value; } }
	public AnswerTypes AnswerType { get { return AnswerTypeFirebase.ValueAsEnum; } }

	public PlayerSelectedOptionInstance(bool isDummyObject, string pathWithName, string objectName)
		: base(isDummyObject, pathWithName, objectName)
	{
	}

	public override void SetupChildren()
	{
		AnswerKeyFirebase = CreateChildObject<FirebaseSingleValue<string>>("AnswerKey");
		// The type is stored through an enum-aware node and read back through ValueAsEnum.
		AnswerTypeFirebase = CreateChildObject<FirebaseSingleEnumValue<AnswerTypes>>("AnswerType");
	}
}
