/*
 * Carries an authorization result for one user; the constructor fills defaults so that a response
 * with no data has readable values.
 */
using System.Collections.Generic;
using TELTALIA.Models;

public class AuthorizationResponseData
{
	public int UserId;
	public bool AccountConfirmed;
	public UserPermission Permission;
	public ApplicationType AppVersion;
	public int DebugMode;
	public List<MemberInOrganisation> Organisations { get; set; }
	public System.DateTime? ExpirationDate;

	/// <summary>
	/// Fields keep these defaults until a caller overwrites them. Organisations and ExpirationDate
	/// are not set here and stay null.
	/// </summary>
	public AuthorizationResponseData()
	{
		this.UserId = -1;
		this.AccountConfirmed = false;
		this.Permission = UserPermission.None;
		this.AppVersion = ApplicationType.Player;
		this.DebugMode = 0;
	}
}
