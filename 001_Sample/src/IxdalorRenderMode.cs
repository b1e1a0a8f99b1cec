using UnityEngine;

//! @file IxdalorRenderMode.cs
internal enum MBG_GRAVITY {
    /// <summary>
    /// Values are implicit, 0 to 3 in declared order, so inserting or reordering members changes
    /// every later member's number wherever it is stored or converted.
    /// </summary>
    MBG_GRAVITY_TOP_LEFT,
    MBG_GRAVITY_TOP_RIGHT,
    MBG_GRAVITY_BOTTOM_LEFT,
    MBG_GRAVITY_BOTTOM_RIGHT
}

//! @file IxdalorRenderMode.cs
//! @brief Controls how documents will be rendered
public enum MBG_DOCUMENT_TYPE
{
    //! Document is the Legal WebView
    MBG_LEGAL,
    //! Document is the ToS/Privacy Policy WebView
    MBG_AGREEMENT,
    //! Document is the Contact WebView
    MBG_CONTACT,
    //! Document is the ToS/Privacy Policy Lite WebView
    MBG_TOS_LITE,
    //! Document is the ToS/Privacy Policy Lite WebView through reg page
    MBG_AGREEMENT_LITE,
    //! Document is the SMS verification WebView
    MBG_SMS_VERIFICATION
}
