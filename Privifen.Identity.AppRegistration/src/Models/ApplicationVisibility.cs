namespace Privifen.Identity.AppRegistration.Models;
/// <summary>
/// Specifies whether an application should be displayed in the user's applications tile page.  Also determines if central server checks the ApplicationAccess claims on authentication.
/// </summary>
public enum ApplicationVisibility {
	/// <summary>
	/// Default value; shows a tile and makes the central server check ApplicationAccess claims.
	/// </summary>
	RequireAppAccessPermission,
	/// <summary>
	/// No icon or tile will be shown, and no application access permissions are required for this application.
	/// </summary>
	Hidden
}
