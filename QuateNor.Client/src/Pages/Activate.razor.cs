/*
 * Drives account activation as two screens. Physical-person tenants first confirm or replace a TIN
 * on a selection form. Everyone else goes straight to an activation form with two panels: a choice
 * between an SMS or email code, and an entry panel for a six-digit code or username/password.
 * OnInitializedAsync loads the TINs and, for non-physical tenants, the contact info that decides
 * which channels are offered. Sending a code posts to the matching endpoint and switches panels,
 * starting a countdown that keeps Previous and Resend disabled. Submitting posts the code or
 * credentials, then navigates away. Handlers depend on component references captured during
 * rendering, so a reference is only set once its element has been rendered.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Timers;
using Common.Libs.Extensions;
using Metronic.Extensions;
using Microsoft.AspNetCore.Authorization;
using Metronic.Components;
using Metronic.Components.Containers;
using Metronic.Components.Forms;
using Metronic.Components.Forms.Validations;
using Metronic.Components.Typography;
using Metronic.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using QuateNor.Client.Components;
using QuateNor.Client.Layout;
using QuateNor.Shared;
using Common.Shared.AccServices.Enums.Tenant;
using QuateNor.Shared.Models;
using QuateNor.Shared.Models.Activation;
using QuateNor.Shared.Resources;

#pragma warning disable CS8618

namespace QuateNor.Client.Pages;

/// <summary>
/// Page component served at /activate inside ActivationLayout and guarded by the "InactiveTaxpayer"
/// authorization policy. All screen state lives in the fields below, and the rendered tree is
/// rebuilt from them on every render.
/// </summary>
[Layout(typeof(ActivationLayout))]
[Route("/activate")]
[Authorize(Policy = "InactiveTaxpayer")]
public class Activate : ApplicationComponent
{
	/// <summary>
	/// Number of seconds Previous and Resend stay disabled after the code-entry panel opens.
	/// GoToActivationPage resets the countdown to this value and TimerCallback measures against it.
	/// </summary>
	public const int DISABLE_TIMEOUT = 5;

	/// <summary>
	/// Taxpayer TIN shown in the credentials panel and after the link text on the channel-choice
	/// panel. It is refreshed after a successful TIN selection.
	/// </summary>
	private string? _tin;
	/// <summary>
	/// Tenant TIN read from tenant info. It also seeds _selectedTin during initialisation.
	/// </summary>
	private string? _tenanttin;
	/// <summary>
	/// TIN that DoSelectTIN posts. It starts as the tenant TIN and is replaced only when a custom
	/// TIN passes validation in OnCustomTinConfirmation.
	/// </summary>
	private string? _selectedTin;
	/// <summary>
	/// Created up front so the renderer can read Phone and Email before, or without, a successful
	/// contact-info fetch.
	/// </summary>
	private OfficialContactInfo _contactInfo = new();
	/// <summary>
	/// Panel with the code or credential inputs. GoToActivationPage and GoToActivationKindPage
	/// toggle it with Show and Hide.
	/// </summary>
	private Div _activationDiv;
	/// <summary>
	/// Panel with the SMS/email choice. It is the counterpart of _activationDiv, and exactly one of
	/// the two is shown after each page switch.
	/// </summary>
	private Div _activationKindDiv;
	private Button _selectTINBtn;
	private Button _activationBtn;
	private Button _previousBtn;
	private Button _resendBtn;
	/// <summary>
	/// Six single-digit boxes, in left-to-right order. GetInCode reads them in this order, and the
	/// InKeyUp handlers move focus along the same chain.
	/// </summary>
	private InputEdit _in1;
	private InputEdit _in2;
	private InputEdit _in3;
	private InputEdit _in4;
	private InputEdit _in5;
	private InputEdit _in6;
	private InputEdit _username;
	private InputEdit _password;
	/// <summary>
	/// Reference to the custom TIN input. Confirm and cancel use it to blank the box.
	/// </summary>
	private InputEdit _customtin;
	/// <summary>
	/// Validation messages keyed by property name. CustomValidationMessage reads the
	/// "CustomTinValue" entry, and OnCustomTinConfirmation treats any entry at all as a reason to
	/// keep the input open.
	/// </summary>
	private Dictionary<string, string[]> _formValidationErrors = new();
	/// <summary>
	/// Holds the text typed into the custom TIN box; the CustomTinValue property reads and writes
	/// through it.
	/// </summary>
	private TinInput _modelToSubmit = new();
	private UrlLink _activationAadeLink;
	private Button _activationSendCodeBtn;
	private InputRadioOption _smsRadioItem;
	private InputRadioOption _emailRadioItem;
	/// <summary>
	/// Shows the TIN selection form, but only while _canChangeVAT is also true. For other tenants
	/// it has no visible effect even though OnInitialized sets it.
	/// </summary>
	private bool _selectTIN;
	/// <summary>
	/// Set at the end of OnInitializedAsync. It gates the removal of the page-loading attribute in
	/// OnAfterRenderAsync.
	/// </summary>
	private bool _loaded;
	/// <summary>
	/// True only when the tenant type is Physical. It enables the TIN selection screen and the
	/// Previous buttons that lead back to it.
	/// </summary>
	private bool _canChangeVAT;
	/// <summary>
	/// True when the contact info has neither phone nor email. The channel-choice panel is then
	/// hidden and only credential entry is offered.
	/// </summary>
	private bool _onlyCredentials;

	/// <summary>
	/// Channel chosen on the radio buttons, held as a description string ("sms", "email" or
	/// "credentials"). The radios write their own Value strings, and later code compares against
	/// the literal "sms". The enum descriptions and the radio values must therefore stay identical.
	/// </summary>
	private string SelectedOption { get; set; } = Metronic.Extensions.EnumExtensions.GetDescription(ActivationKind.SMS);

	/// <summary>
	/// Ticks every 1000 ms to refresh the countdown caption. Elapsed runs on a thread-pool thread
	/// rather than the renderer's.
	/// </summary>
	private readonly System.Timers.Timer _scodeTimer = new(1000);

	/// <summary>
	/// Caption of the Resend button, bound at render time.
	/// </summary>
	private string _resendCodeCaption = LocalResources.sCodeVerificationResend;
	/// <summary>
	/// Caption of the Previous button. During the countdown TimerCallback rewrites it to include
	/// the remaining seconds.
	/// </summary>
	private string _previousCaption = LocalResources.sActivatePrevious;
	/// <summary>
	/// True only while DoActivation is running. TimerCallback reads it when deciding the state of
	/// the Previous and Resend buttons.
	/// </summary>
	private bool _activationInProgress;
	/// <summary>
	/// Remaining countdown. It is recomputed from _lastUpdate on every tick rather than
	/// decremented.
	/// </summary>
	private TimeSpan _timeLeft = TimeSpan.FromSeconds(DISABLE_TIMEOUT);
	/// <summary>
	/// Moment the code-entry panel was opened, in UTC. The countdown is anchored here.
	/// </summary>
	private DateTime _lastUpdate = DateTime.UtcNow;
	/// <summary>
	/// Switches the TIN screen between the read-only TIN with an edit icon and the editable input
	/// with confirm and cancel icons.
	/// </summary>
	private bool _showCustomTinInput;

	/// <summary>
	/// Every assignment re-validates and leaves at most one error under "CustomTinValue". An empty
	/// value gets the required message, a non-empty value whose length is not 9 gets the length
	/// message, and a value of 9 characters with any non-digit gets a message too. For example,
	/// "12345678" fails on length, "12345678A" fails the digit check, and "123456789" leaves no
	/// entry.
	/// </summary>
	private string CustomTinValue
	{
		get => _modelToSubmit.CustomTinValue;
		set
		{
			_modelToSubmit.CustomTinValue = value;
			// Clears the previous verdict first so a corrected value does not keep an old error.
			_formValidationErrors.Remove("CustomTinValue");
			
			if (string.IsNullOrEmpty(_modelToSubmit.CustomTinValue) &&
				!_formValidationErrors.ContainsKey("CustomTinValue"))
			{
				_formValidationErrors.Add("CustomTinValue", new []{LocalResources.sIsRequired});
			}

			//Validate Tin Length
			if (!string.IsNullOrEmpty(_modelToSubmit.CustomTinValue) && _modelToSubmit.CustomTinValue.Length != 9)
			{
				if (!_formValidationErrors.ContainsKey("CustomTinValue"))
				{
					_formValidationErrors.Add("CustomTinValue", new []{LocalResources.sTinLengthValidation});
				}
			}
			
			//Validate only digits in Custom Tin value
			if (!string.IsNullOrEmpty(_modelToSubmit.CustomTinValue) && !_modelToSubmit.CustomTinValue.All(char.IsDigit))
			{
				if (!_formValidationErrors.ContainsKey("CustomTinValue"))
				{
					_formValidationErrors.Add("CustomTinValue", new []{LocalResources.sTinLengthValidation});
				}
			}
		}
	}

	/// <summary>
	/// Decides which icon, heading and input set the entry panel renders. It also picks the send
	/// and activation endpoints.
	/// </summary>
	private ActivationKind SelectedActivationKind { get; set; }

	/// <summary>
	/// Builds one of two forms. The TIN selection form submits to DoSelectTIN. The activation form
	/// submits to DoActivation and contains the channel-choice and entry panels. Blazor's diff
	/// matches frames by the integer sequence numbers, so each number must stay unique and fixed
	/// within this method. New elements need numbers of their own rather than reused ones.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		// The TIN form is reachable only for physical-person tenants. Both flags come from
		// initialisation or DoSelectTIN.
		if (_selectTIN && _canChangeVAT)
		{
			__builder.OpenComponent<Form>(0);
			__builder.AddComponentParameter(1, "Classes", new Enum[] { Width.Auto, Margin.Mt4 });
			__builder.AddComponentParameter(2, "OnSubmit", EventCallback.Factory.Create(this, DoSelectTIN));
			__builder.AddAttribute(3, "ChildContent", (RenderFragment)(b2 =>
			{
				b2.OpenComponent<Div>(4);
				b2.AddAttribute(5, "ChildContent", (RenderFragment)(b3 =>
				{
					b3.OpenComponent<Div>(6);
					b3.AddAttribute(7, "ChildContent", (RenderFragment)(b4 =>
					{
						b4.OpenComponent<Div>(8);
						b4.AddComponentParameter(9, "Classes", new Enum[] { Padding.P10, Padding.Lg0, TextPosition.Center });
						b4.AddAttribute(10, "ChildContent", (RenderFragment)(b5 =>
						{
							b5.OpenComponent<H2>(11);
							b5.AddComponentParameter(12, "Classes", new Enum[] { FontWeight.SemiBold, AlignItems.Center, TextColor.Gray700, Margin.Mb7 });
							b5.AddAttribute(13, "ChildContent", (RenderFragment)(b6 => b6.AddContent(14, LocalResources.sActivateSelectTIN)));
							b5.CloseComponent();
							b5.AddMarkupContent(15, " ");
							b5.OpenComponent<Div>(16);
							b5.AddComponentParameter(17, "Classes", new Enum[] { TextColor.Gray600, FontWeight.Medium, FontSize.Base });
							b5.AddAttribute(18, "ChildContent", (RenderFragment)(b6 =>
							{
								b6.OpenComponent<Paragraph>(19);
								b6.AddAttribute(20, "ChildContent", (RenderFragment)(b7 =>
								{
									b7.AddContent(21, LocalResources.sActivateSelectTINTitle1);
									b7.AddMarkupContent(22, " <br> ");
									b7.AddContent(23, LocalResources.sActivateSelectTINTitle2);
								}));
								b6.CloseComponent();
							}));
							b5.CloseComponent();
						}));
						b4.CloseComponent();
						b4.AddMarkupContent(24, " ");
						b4.OpenComponent<Div>(25);
						b4.AddComponentParameter(26, "Classes", new Enum[] { FormValidation.Default });
						b4.AddAttribute(27, "ChildContent", (RenderFragment)(b5 =>
						{
							b5.OpenComponent<Div>(28);
							b5.AddComponentParameter(29, "Classes", new Enum[] { Display.Flex, JustifyContent.Center });
							b5.AddAttribute(30, "ChildContent", (RenderFragment)(b6 =>
							{
								b6.OpenComponent<Div>(31);
								// Read-only view of the currently selected TIN, hidden while the
								// custom input is open.
								b6.AddComponentParameter(32, "Visible", !_showCustomTinInput);
								b6.AddAttribute(33, "ChildContent", (RenderFragment)(b7 =>
								{
									b7.OpenComponent<Span>(34);
									b7.AddComponentParameter(35, "Classes", new Enum[] { TextColor.Gray700, FontWeight.SemiBold, FontSize.Lg, Margin.Me6 });
									b7.AddAttribute(36, "ChildContent", (RenderFragment)(b8 =>
									{
										b8.OpenComponent<Span>(37);
										b8.AddComponentParameter(38, "Classes", new Enum[] { TextColor.Gray600, FontSize.Base });
										b8.AddAttribute(39, "ChildContent", (RenderFragment)(b9 => b9.AddContent(40, LocalResources.sTin)));
										b8.CloseComponent();
										b8.AddMarkupContent(41, " ");
										b8.AddContent(42, _selectedTin);
									}));
									b7.CloseComponent();
									b7.AddMarkupContent(43, " ");
									b7.OpenComponent<Span>(44);
									b7.AddComponentParameter(45, "Classes", new Enum[] { ButtonProperties.Active, ButtonProperties.Light, ButtonActiveColor.Light, BorderStyle.None, TextColor.Gray600, FontWeight.Medium, FontSize.Base });
									b7.AddComponentParameter(46, "Style", "cursor:pointer");
									b7.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create<Span>(this, () =>
									{
										// Opening the editor disables the select button, so the
										// form cannot be submitted until the new TIN is confirmed
										// or the edit is cancelled.
										_showCustomTinInput = true;
										_selectTINBtn.Enabled = false;
									}));
									b7.AddAttribute(48, "ChildContent", (RenderFragment)(b8 =>
										b8.AddContent(49, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/art/art005.svg", "svg-icon svg-icon-1x"))));
									b7.CloseComponent();
								}));
								b6.CloseComponent();
								b6.AddMarkupContent(50, " ");
								b6.OpenComponent<Div>(51);
								b6.AddComponentParameter(52, "Classes", new Enum[] { Display.Flex, FlexDirection.Column });
								b6.AddComponentParameter(53, "Visible", _showCustomTinInput);
								b6.AddAttribute(54, "ChildContent", (RenderFragment)(b7 =>
								{
									b7.OpenComponent<Div>(55);
									b7.AddComponentParameter(56, "Classes", new Enum[] { Display.Flex, JustifyContent.Center, AlignItems.Center });
									b7.AddAttribute(57, "ChildContent", (RenderFragment)(b8 =>
									{
										b8.OpenComponent<InputEdit>(58);
										b8.AddComponentParameter(59, "Label", LocalResources.sTin);
										b8.AddComponentParameter(60, "Placeholder", LocalResources.sTin);
										b8.AddComponentParameter(61, "Name", "selecttin");
										b8.AddComponentParameter(62, "Classes", new Enum[] { Margin.Me6, HeightMin._70px, HeightMax._70px });
										// Value and ValueChanged both go through CustomTinValue,
										// so each change runs the setter's validation and updates
										// _formValidationErrors.
										b8.AddComponentParameter(63, "Value", CustomTinValue);
										b8.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => CustomTinValue = value));
										b8.AddComponentReferenceCapture(65, value => _customtin = (InputEdit)value);
										b8.CloseComponent();
										b8.AddMarkupContent(66, " ");
										b8.OpenComponent<Span>(67);
										b8.AddComponentParameter(68, "Classes", new Enum[] { ButtonProperties.Active, ButtonProperties.Light, ButtonActiveColor.Success, BorderStyle.None, Padding.P3, Margin.Mx5, Margin.Me5 });
										b8.AddComponentParameter(69, "Style", "cursor:pointer");
										// The confirm icon runs OnCustomTinConfirmation and the
										// cancel icon below runs OnCustomTinCancel. Both re-enable
										// the select button only on their accepting paths.
										b8.AddComponentParameter(70, "OnClick", EventCallback.Factory.Create<Span>(this, OnCustomTinConfirmation));
										b8.AddAttribute(71, "ChildContent", (RenderFragment)(b9 =>
											b9.AddContent(72, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/arrows/arr012.svg", "svg-icon svg-icon-1x"))));
										b8.CloseComponent();
										b8.AddMarkupContent(73, " ");
										b8.OpenComponent<Span>(74);
										b8.AddComponentParameter(75, "Classes", new Enum[] { ButtonProperties.Active, ButtonProperties.Light, ButtonActiveColor.Danger, BorderStyle.None, Padding.P3 });
										b8.AddComponentParameter(76, "Style", "cursor:pointer");
										b8.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create<Span>(this, OnCustomTinCancel));
										b8.AddAttribute(78, "ChildContent", (RenderFragment)(b9 =>
											b9.AddContent(79, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/arrows/arr011.svg", "svg-icon svg-icon-1x"))));
										b8.CloseComponent();
									}));
									b7.CloseComponent();
									b7.AddMarkupContent(80, " ");
									b7.OpenComponent<Div>(81);
									b7.AddComponentParameter(82, "Classes", new Enum[] { Display.Flex, JustifyContent.Start });
									b7.AddAttribute(83, "ChildContent", (RenderFragment)(b8 =>
									{
										b8.OpenComponent<CustomValidationMessage>(84);
										b8.AddComponentParameter(85, "Classes", new Enum[0]);
										// The "For" key must match the key the CustomTinValue
										// setter writes, or no message appears.
										b8.AddComponentParameter(86, "For", nameof(CustomTinValue));
										b8.AddComponentParameter(87, "ValidationErrors", _formValidationErrors);
										b8.CloseComponent();
									}));
									b7.CloseComponent();
								}));
								b6.CloseComponent();
							}));
							b5.CloseComponent();
						}));
						b4.CloseComponent();
					}));
					b3.CloseComponent();
					b3.AddMarkupContent(88, " ");
					b3.OpenComponent<Div>(89);
					b3.AddComponentParameter(90, "Classes", new Enum[] { Display.Flex, FlexAlign.Start, Margin.Mt4, Margin.Mb8 });
					b3.AddAttribute(91, "ChildContent", (RenderFragment)(b4 =>
					{
						b4.OpenComponent<Button>(92);
						b4.AddComponentParameter(93, "Classes", new Enum[] { FontWeight.SemiBold, Width.Auto });
						b4.AddComponentParameter(94, "Color", ButtonColor.Primary);
						b4.AddComponentParameter(95, "Text", LocalResources.sActivateSelectTINButton);
						b4.AddComponentParameter(96, "Submit", true);
						b4.AddComponentReferenceCapture(97, value => _selectTINBtn = (Button)value);
						b4.CloseComponent();
					}));
					b3.CloseComponent();
				}));
				b2.CloseComponent();
			}));
			__builder.CloseComponent();
		}
		else
		{
			__builder.OpenComponent<Form>(98);
			__builder.AddComponentParameter(99, "Classes", new Enum[] { Width.Auto, Margin.Mt4 });
			__builder.AddComponentParameter(100, "OnSubmit", EventCallback.Factory.Create(this, DoActivation));
			__builder.AddAttribute(101, "ChildContent", (RenderFragment)(b2 =>
			{
				b2.OpenComponent<Div>(102);
				// The channel-choice panel is shown initially unless only credentials are
				// possible. Later switches use Hide and Show on the captured Div.
				b2.AddComponentParameter(103, "Visible", !_onlyCredentials);
				b2.AddAttribute(104, "ChildContent", (RenderFragment)(b3 =>
				{
					b3.OpenComponent<Div>(105);
					b3.AddAttribute(106, "ChildContent", (RenderFragment)(b4 =>
					{
						b4.OpenComponent<Div>(107);
						b4.AddComponentParameter(108, "Classes", new Enum[] { Padding.P10, Padding.Lg0, TextPosition.Center });
						b4.AddAttribute(109, "ChildContent", (RenderFragment)(b5 =>
						{
							b5.OpenComponent<H2>(110);
							b5.AddComponentParameter(111, "Classes", new Enum[] { FontWeight.SemiBold, AlignItems.Center, TextColor.Gray700, Margin.Mb7 });
							b5.AddAttribute(112, "ChildContent", (RenderFragment)(b6 => b6.AddContent(113, LocalResources.sActivateProduct)));
							b5.CloseComponent();
							b5.AddMarkupContent(114, " ");
							b5.OpenComponent<Div>(115);
							b5.AddComponentParameter(116, "Classes", new Enum[] { TextColor.Gray600, FontWeight.Medium, FontSize.Base });
							b5.AddAttribute(117, "ChildContent", (RenderFragment)(b6 => b6.AddContent(118, LocalResources.sActivateProductTitle)));
							b5.CloseComponent();
						}));
						b4.CloseComponent();
						b4.AddMarkupContent(119, " ");
						b4.OpenComponent<Div>(120);
						b4.AddComponentParameter(121, "Classes", new Enum[] { FormValidation.Default });
						b4.AddComponentParameter(122, "ExtraClasses", "fv-plugins-icon-container fv-plugins-bootstrap5-row-valid");
						b4.AddAttribute(123, "ChildContent", (RenderFragment)(b5 =>
						{
							b5.OpenComponent<Div>(124);
							b5.AddComponentParameter(125, "Classes", new Enum[] { GridContainer.Cols2 });
							b5.AddAttribute(126, "ChildContent", (RenderFragment)(b6 =>
							{
								// A radio is rendered only for a channel that has contact data.
								// SMS is pre-checked whenever a phone exists, and email is
								// pre-checked only when there is no phone. This matches the
								// default kind chosen in OnInitializedAsync and DoSelectTIN.
								if (!string.IsNullOrEmpty(_contactInfo.Phone))
								{
									b6.OpenComponent<Div>(127);
									b6.AddComponentParameter(128, "Classes", new Enum[] { GridContainer.Flex });
									b6.AddAttribute(129, "ChildContent", (RenderFragment)(b7 =>
									{
										b7.OpenComponent<InputRadioOption>(130);
										b7.AddComponentParameter(131, "Name", "kind_option");
										b7.AddComponentParameter(132, "Value", "sms");
										b7.AddComponentParameter(133, "Checked", true);
										// The radio writes its Value ("sms" or "email") into
										// SelectedOption. ActivationSendCodeBtnClick maps that
										// string back to a kind.
										b7.AddComponentParameter(134, "ValueChanged", EventCallback.Factory.Create<string>(this, (string val) => SelectedOption = val));
										b7.AddAttribute(135, "ChildContent", (RenderFragment)(b8 =>
										{
											b8.AddContent(136, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/electronics/elc002.svg", "svg-icon svg-icon-3x me-5"));
											b8.AddMarkupContent(137, " ");
											b8.OpenComponent<Span>(138);
											b8.AddComponentParameter(139, "Classes", new Enum[] { Display.Block, FontWeight.Medium, TextPosition.Start });
											b8.AddAttribute(140, "ChildContent", (RenderFragment)(b9 =>
											{
												b9.OpenComponent<Span>(141);
												b9.AddComponentParameter(142, "Classes", new Enum[] { TextColor.Gray700, FontWeight.SemiBold, Display.Block, FontSize.Sm });
												b9.AddAttribute(143, "ChildContent", (RenderFragment)(b10 => b10.AddContent(144, LocalResources.sActivateProductBySMS)));
												b9.CloseComponent();
												b9.AddMarkupContent(145, " ");
												b9.OpenComponent<Span>(146);
												b9.AddComponentParameter(147, "Classes", new Enum[] { TextColor.Gray600, FontWeight.Medium, FontSize.Base });
												b9.AddAttribute(148, "ChildContent", (RenderFragment)(b10 =>
												{
													b10.AddContent(149, LocalResources.sActivateProductBySMSTitle);
													b10.AddContent(150, " ");
													b10.AddContent(151, _contactInfo.Phone);
												}));
												b9.CloseComponent();
											}));
											b8.CloseComponent();
										}));
										b7.AddComponentReferenceCapture(152, value => _smsRadioItem = (InputRadioOption)value);
										b7.CloseComponent();
									}));
									b6.CloseComponent();
								}

								if (!string.IsNullOrEmpty(_contactInfo.Email))
								{
									b6.OpenComponent<Div>(153);
									b6.AddComponentParameter(154, "Classes", new Enum[] { GridContainer.Flex });
									b6.AddAttribute(155, "ChildContent", (RenderFragment)(b7 =>
									{
										b7.OpenComponent<InputRadioOption>(156);
										b7.AddComponentParameter(157, "Name", "kind_option");
										b7.AddComponentParameter(158, "Value", "email");
										b7.AddComponentParameter(159, "ValueChanged", EventCallback.Factory.Create<string>(this, (string val) => SelectedOption = val));
										b7.AddComponentParameter(160, "Checked", string.IsNullOrEmpty(_contactInfo.Phone));
										b7.AddAttribute(161, "ChildContent", (RenderFragment)(b8 =>
										{
											b8.AddContent(162, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/communication/com011.svg", "svg-icon svg-icon-3x me-5"));
											b8.AddMarkupContent(163, " ");
											b8.OpenComponent<Span>(164);
											b8.AddComponentParameter(165, "Classes", new Enum[] { Display.Block, FontWeight.Medium, TextPosition.Start });
											b8.AddAttribute(166, "ChildContent", (RenderFragment)(b9 =>
											{
												b9.OpenComponent<Span>(167);
												b9.AddComponentParameter(168, "Classes", new Enum[] { TextColor.Gray700, FontWeight.SemiBold, Display.Block, FontSize.Sm, Margin.Mb1 });
												b9.AddAttribute(169, "ChildContent", (RenderFragment)(b10 => b10.AddContent(170, LocalResources.sActivateProductByEmail)));
												b9.CloseComponent();
												b9.AddMarkupContent(171, " ");
												b9.OpenComponent<Span>(172);
												b9.AddComponentParameter(173, "Classes", new Enum[] { TextColor.Gray600, FontWeight.Medium, FontSize.Base });
												b9.AddAttribute(174, "ChildContent", (RenderFragment)(b10 =>
												{
													b10.AddContent(175, LocalResources.sActivateProductByEmailTitle);
													b10.AddContent(176, " ");
													b10.AddContent(177, _contactInfo.Email);
												}));
												b9.CloseComponent();
											}));
											b8.CloseComponent();
										}));
										b7.AddComponentReferenceCapture(178, value => _emailRadioItem = (InputRadioOption)value);
										b7.CloseComponent();
									}));
									b6.CloseComponent();
								}
							}));
							b5.CloseComponent();
						}));
						b4.CloseComponent();
					}));
					b3.CloseComponent();
					b3.AddMarkupContent(179, " ");
					b3.OpenComponent<Div>(180);
					b3.AddComponentParameter(181, "Classes", new Enum[] { Margin.My4, Display.Flex, FlexAlign.Start });
					b3.AddAttribute(182, "ChildContent", (RenderFragment)(b4 =>
					{
						// Physical-person tenants get a Previous button here that returns to the
						// TIN selection screen.
						if (_canChangeVAT)
						{
							b4.OpenComponent<Button>(183);
							b4.AddComponentParameter(184, "Classes", new Enum[] { Width.Auto, Margin.Me5 });
							b4.AddComponentParameter(185, "Color", ButtonColor.Light);
							b4.AddComponentParameter(186, "Text", _previousCaption);
							b4.AddComponentParameter(187, "OnClick", EventCallback.Factory.Create<Button>(this, async () => await GoToSelectTinPage()));
							b4.AddComponentReferenceCapture(188, value => _previousBtn = (Button)value);
							b4.CloseComponent();
						}

						b4.OpenComponent<Button>(189);
						b4.AddComponentParameter(190, "Classes", new Enum[] { Width.Auto, Margin.Mx5 });
						b4.AddComponentParameter(191, "Color", ButtonColor.Primary);
						b4.AddComponentParameter(192, "Text", LocalResources.sActivateSendCode);
						b4.AddComponentParameter(193, "OnClick", EventCallback.Factory.Create<Button>(this, ActivationSendCodeBtnClick));
						b4.AddComponentReferenceCapture(194, value => _activationSendCodeBtn = (Button)value);
						b4.CloseComponent();
					}));
					b3.CloseComponent();
					b3.AddMarkupContent(195, " ");
					b3.OpenComponent<Div>(196);
					b3.AddComponentParameter(197, "Classes", new Enum[] { TextColor.Gray600, FontSize.Base, TextPosition.Center });
					b3.AddAttribute(198, "ChildContent", (RenderFragment)(b4 =>
					{
						b4.AddContent(199, LocalResources.sActivateProductByAADE1);
						b4.AddContent(200, " ");
						b4.OpenComponent<UrlLink>(201);
						// This link skips code sending and opens the entry panel in credentials
						// mode.
						b4.AddComponentParameter(202, "OnClick", EventCallback.Factory.Create(this, ActivationAadeLinkClick));
						b4.AddComponentParameter(203, "Classes", new Enum[] { LinkColor.Primary, FontWeight.Medium });
						b4.AddAttribute(204, "ChildContent", (RenderFragment)(b5 => b5.AddContent(205, LocalResources.sActivateProductByAADE2)));
						b4.AddComponentReferenceCapture(206, value => _activationAadeLink = (UrlLink)value);
						b4.CloseComponent();
						b4.AddContent(207, " ");
						b4.AddContent(208, LocalResources.sActivateProductByAADE3);
						b4.AddContent(209, " ");
						b4.AddContent(210, _tin);
					}));
					b3.CloseComponent();
				}));
				b2.AddComponentReferenceCapture(211, value => _activationKindDiv = (Div)value);
				b2.CloseComponent();
				b2.AddMarkupContent(212, " ");
				b2.OpenComponent<Div>(213);
				// The entry panel starts visible only in credentials-only mode; otherwise it
				// appears after a code is sent or the link is used.
				b2.AddComponentParameter(214, "Visible", _onlyCredentials);
				b2.AddAttribute(215, "ChildContent", (RenderFragment)(b3 =>
				{
					b3.OpenComponent<Div>(216);
					b3.AddComponentParameter(217, "Classes", new Enum[] { WidthMax._600px });
					b3.AddAttribute(218, "ChildContent", (RenderFragment)(b4 =>
					{
						b4.OpenComponent<Div>(219);
						b4.AddComponentParameter(220, "Classes", new Enum[] { TextPosition.Center, Margin.My4 });
						b4.AddAttribute(221, "ChildContent", (RenderFragment)(b5 =>
						{
							// The icon reflects the chosen kind; every ActivationKind value has a
							// case.
							switch (SelectedActivationKind)
							{
								case ActivationKind.SMS:
									b5.AddContent(222, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/electronics/elc002.svg", "svg-icon svg-icon-9x"));
									break;
								case ActivationKind.Email:
									b5.AddContent(223, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/communication/com011.svg", "svg-icon svg-icon-9x"));
									break;
								case ActivationKind.Credentials:
									b5.AddContent(224, (MarkupString)KTTheme.GetSvgIcon("icons/duotune/general/gen047.svg", "svg-icon svg-icon-9x"));
									break;
							}
						}));
						b4.CloseComponent();
						b4.AddMarkupContent(225, " ");
						b4.OpenComponent<Div>(226);
						b4.AddComponentParameter(227, "Classes", new Enum[] { TextPosition.Center, Margin.My4 });
						b4.AddAttribute(228, "ChildContent", (RenderFragment)(b5 =>
						{
							if (SelectedActivationKind == ActivationKind.Credentials)
							{
								b5.OpenComponent<H1>(229);
								b5.AddComponentParameter(230, "Classes", new Enum[] { TextColor.Gray600, Margin.Mb7 });
								b5.AddAttribute(231, "ChildContent", (RenderFragment)(b6 => b6.AddContent(232, LocalResources.sTaxisCredentialsVerification)));
								b5.CloseComponent();
								b5.AddMarkupContent(233, " ");
								b5.OpenComponent<Div>(234);
								b5.AddComponentParameter(235, "Classes", new Enum[] { TextColor.Gray600, FontWeight.Medium, FontSize.Base, Margin.Mb9 });
								b5.AddAttribute(236, "ChildContent", (RenderFragment)(b6 => b6.AddContent(237, LocalResources.sTaxisCredentialsVerificationDescription)));
								b5.CloseComponent();
								b5.AddMarkupContent(238, " ");
								b5.OpenComponent<Div>(239);
								b5.AddComponentParameter(240, "Classes", new Enum[] { TextColor.Gray700, FontWeight.SemiBold, FontSize.Lg });
								b5.AddAttribute(241, "ChildContent", (RenderFragment)(b6 => b6.AddContent(242, _tin)));
								b5.CloseComponent();
							}
							else
							{
								b5.OpenComponent<H1>(243);
								b5.AddComponentParameter(244, "Classes", new Enum[] { TextColor.Gray700, Margin.Mb7 });
								b5.AddAttribute(245, "ChildContent", (RenderFragment)(b6 => b6.AddContent(246, LocalResources.sCodeVerification)));
								b5.CloseComponent();
								b5.AddMarkupContent(247, " ");
								b5.OpenComponent<Div>(248);
								b5.AddComponentParameter(249, "Classes", new Enum[] { TextColor.Gray600, FontWeight.Medium, FontSize.Xs, Margin.Mb9 });
								b5.AddAttribute(250, "ChildContent", (RenderFragment)(b6 => b6.AddContent(251, LocalResources.sCodeVerificationDescription)));
								b5.CloseComponent();
								b5.AddMarkupContent(252, " ");
								b5.OpenComponent<Div>(253);
								b5.AddComponentParameter(254, "Classes", new Enum[] { TextColor.Gray700, FontWeight.SemiBold, FontSize.Lg });
								b5.AddAttribute(255, "ChildContent", (RenderFragment)(b6 =>
									b6.AddContent(256, SelectedActivationKind == ActivationKind.SMS ? _contactInfo.Phone : _contactInfo.Email)));
								b5.CloseComponent();
							}
						}));
						b4.CloseComponent();
						b4.AddMarkupContent(257, " ");
						b4.OpenComponent<Div>(258);
						b4.AddComponentParameter(259, "Classes", new Enum[] { TextPosition.Center, Margin.Mb11 });
						b4.AddAttribute(260, "ChildContent", (RenderFragment)(b5 =>
						{
							if (SelectedActivationKind == ActivationKind.Credentials)
							{
								b5.OpenComponent<Div>(261);
								b5.AddComponentParameter(262, "Classes", new Enum[] { Margin.Mb10 });
								b5.AddAttribute(263, "ChildContent", (RenderFragment)(b6 =>
								{
									b6.OpenComponent<InputEdit>(264);
									b6.AddComponentParameter(265, "ControlStyle", FormControlStyle.LG);
									b6.AddComponentParameter(266, "Placeholder", LocalResources.sUsername);
									b6.AddComponentParameter(267, "Name", "email");
									b6.AddComponentParameter(268, "Classes", new Enum[] { Margin.Mb9 });
									// Each keystroke re-evaluates whether the activation button
									// may be enabled.
									b6.AddComponentParameter(269, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, (KeyboardEventArgs k) => CheckActivationButton()));
									b6.AddComponentReferenceCapture(270, value => _username = (InputEdit)value);
									b6.CloseComponent();
									b6.AddMarkupContent(271, " ");
									b6.OpenComponent<InputEdit>(272);
									b6.AddComponentParameter(273, "ControlType", FormControlType.Password);
									b6.AddComponentParameter(274, "ControlStyle", FormControlStyle.LG);
									b6.AddComponentParameter(275, "Placeholder", LocalResources.sPassword);
									b6.AddComponentParameter(276, "Name", "password");
									b6.AddComponentParameter(277, "Classes", new Enum[] { Margin.Mb9 });
									b6.AddComponentParameter(278, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, (KeyboardEventArgs k) => CheckActivationButton()));
									b6.AddComponentReferenceCapture(279, value => _password = (InputEdit)value);
									b6.CloseComponent();
								}));
								b5.CloseComponent();
							}
							else
							{
								b5.OpenComponent<Div>(280);
								b5.AddComponentParameter(281, "Classes", new Enum[] { FontWeight.SemiBold, TextColor.Gray700, FontSize.Base, Margin.Mb4, Margin.MbLg8 });
								b5.AddAttribute(282, "ChildContent", (RenderFragment)(b6 => b6.AddContent(283, LocalResources.sCodeVerificationType)));
								b5.CloseComponent();
								b5.AddMarkupContent(284, " ");
								b5.OpenComponent<Div>(285);
								b5.AddComponentParameter(286, "Classes", new Enum[] { Display.Flex, FlexAlign.Center, FlexWrap.Wrap, JustifyContent.Center, JustifyContent.LgBetween });
								b5.AddAttribute(287, "ChildContent", (RenderFragment)(b6 =>
								{
									// Each box accepts one character under a digit-only mask. Its
									// OnKeyUp handler passes focus to the next box in the chain.
									b6.OpenComponent<InputEdit>(288);
									b6.AddComponentParameter(289, "MaxLength", (int?)1);
									b6.AddComponentParameter(290, "Inputmask", "'mask': '9', 'placeholder': ''");
									b6.AddComponentParameter(291, "Classes", new Enum[] { TextPosition.Center, Margin.Mx1, Margin.Ms10, BackgroundColor.Image3, FontSize._2x });
									b6.AddComponentParameter(292, "Style", "width: 60px; height: 60px;");
									b6.AddComponentParameter(293, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp1));
									b6.AddComponentParameter(294, "Value", "");
									b6.AddComponentReferenceCapture(295, value => _in1 = (InputEdit)value);
									b6.CloseComponent();
									b6.AddMarkupContent(296, " ");

									b6.OpenComponent<InputEdit>(297);
									b6.AddComponentParameter(298, "MaxLength", (int?)1);
									b6.AddComponentParameter(299, "Inputmask", "'mask': '9', 'placeholder': ''");
									b6.AddComponentParameter(300, "Classes", new Enum[] { TextPosition.Center, Margin.Mx1, Margin.Ms10, BackgroundColor.Image3, FontSize._2x });
									b6.AddComponentParameter(301, "Style", "width: 60px; height: 60px;");
									b6.AddComponentParameter(302, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp2));
									b6.AddComponentParameter(303, "Value", "");
									b6.AddComponentReferenceCapture(304, value => _in2 = (InputEdit)value);
									b6.CloseComponent();
									b6.AddMarkupContent(305, " ");

									b6.OpenComponent<InputEdit>(306);
									b6.AddComponentParameter(307, "MaxLength", (int?)1);
									b6.AddComponentParameter(308, "Inputmask", "'mask': '9', 'placeholder': ''");
									b6.AddComponentParameter(309, "Classes", new Enum[] { TextPosition.Center, Margin.Mx1, Margin.Ms10, BackgroundColor.Image3, FontSize._2x });
									b6.AddComponentParameter(310, "Style", "width: 60px; height: 60px;");
									b6.AddComponentParameter(311, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp3));
									b6.AddComponentParameter(312, "Value", "");
									b6.AddComponentReferenceCapture(313, value => _in3 = (InputEdit)value);
									b6.CloseComponent();
									b6.AddMarkupContent(314, " ");

									b6.OpenComponent<InputEdit>(315);
									b6.AddComponentParameter(316, "MaxLength", (int?)1);
									b6.AddComponentParameter(317, "Inputmask", "'mask': '9', 'placeholder': ''");
									b6.AddComponentParameter(318, "Classes", new Enum[] { TextPosition.Center, Margin.Mx1, Margin.Ms10, BackgroundColor.Image3, FontSize._2x });
									b6.AddComponentParameter(319, "Style", "width: 60px; height: 60px;");
									b6.AddComponentParameter(320, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp4));
									b6.AddComponentParameter(321, "Value", "");
									b6.AddComponentReferenceCapture(322, value => _in4 = (InputEdit)value);
									b6.CloseComponent();
									b6.AddMarkupContent(323, " ");

									b6.OpenComponent<InputEdit>(324);
									b6.AddComponentParameter(325, "MaxLength", (int?)1);
									b6.AddComponentParameter(326, "Inputmask", "'mask': '9', 'placeholder': ''");
									b6.AddComponentParameter(327, "Classes", new Enum[] { TextPosition.Center, Margin.Mx1, Margin.Ms10, BackgroundColor.Image3, FontSize._2x });
									b6.AddComponentParameter(328, "Style", "width: 60px; height: 60px;");
									b6.AddComponentParameter(329, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp5));
									b6.AddComponentParameter(330, "Value", "");
									b6.AddComponentReferenceCapture(331, value => _in5 = (InputEdit)value);
									b6.CloseComponent();
									b6.AddMarkupContent(332, " ");

									b6.OpenComponent<InputEdit>(333);
									b6.AddComponentParameter(334, "MaxLength", (int?)1);
									b6.AddComponentParameter(335, "Inputmask", "'mask': '9', 'placeholder': ''");
									b6.AddComponentParameter(336, "Classes", new Enum[] { TextPosition.Center, Margin.Mx1, Margin.Ms10, BackgroundColor.Image3, FontSize._2x });
									b6.AddComponentParameter(337, "Style", "width: 60px; height: 60px;");
									b6.AddComponentParameter(338, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, InKeyUp6));
									b6.AddComponentParameter(339, "Value", "");
									b6.AddComponentReferenceCapture(340, value => _in6 = (InputEdit)value);
									b6.CloseComponent();
								}));
								b5.CloseComponent();
							}
						}));
						b4.CloseComponent();
						b4.AddMarkupContent(341, " ");
						b4.OpenComponent<Div>(342);
						b4.AddComponentParameter(343, "Classes", new Enum[] { Display.Flex, FlexAlign.Start, Margin.Mt4 });
						b4.AddAttribute(344, "ChildContent", (RenderFragment)(b5 =>
						{
							// The Previous button appears only when there is somewhere to go back
							// to. With a channel choice available it returns to the choice panel.
							// In credentials-only mode it returns to the TIN screen, and only for
							// physical-person tenants. A non-physical tenant in credentials-only
							// mode gets no button.
							if (!_onlyCredentials || _canChangeVAT)
							{
								b5.OpenComponent<Button>(345);
								b5.AddComponentParameter(346, "Classes", new Enum[] { Width.Auto });
								b5.AddComponentParameter(347, "Color", ButtonColor.Light);
								b5.AddComponentParameter(348, "Text", _previousCaption);
								b5.AddComponentParameter(349, "OnClick", EventCallback.Factory.Create<Button>(this, async () =>
								{
									if (!_onlyCredentials) await GoToActivationKindPage();
									else if (_canChangeVAT) await GoToSelectTinPage();
								}));
								b5.AddComponentReferenceCapture(350, value => _previousBtn = (Button)value);
								b5.CloseComponent();
							}

							b5.OpenComponent<Button>(351);
							b5.AddComponentParameter(352, "Classes", new Enum[] { FontWeight.SemiBold, Width.Auto, Margin.Mx5 });
							b5.AddComponentParameter(353, "Color", ButtonColor.Primary);
							b5.AddComponentParameter(354, "Text", LocalResources.sActivation);
							b5.AddComponentParameter(355, "Submit", true);
							b5.AddComponentReferenceCapture(356, value => _activationBtn = (Button)value);
							b5.CloseComponent();
						}));
						b4.CloseComponent();

						// Resend is offered only for code-based activation.
						if (SelectedActivationKind != ActivationKind.Credentials)
						{
							b4.OpenComponent<Div>(357);
							b4.AddComponentParameter(358, "Classes", new Enum[] { TextPosition.Center, FontWeight.Normal, FontSize.Base });
							b4.AddAttribute(359, "ChildContent", (RenderFragment)(b5 =>
							{
								b5.OpenComponent<Span>(360);
								b5.AddComponentParameter(361, "Classes", new Enum[] { TextColor.Gray600, Margin.Me4 });
								b5.AddAttribute(362, "ChildContent", (RenderFragment)(b6 => b6.AddContent(363, LocalResources.sCodeVerificationResendTitle)));
								b5.CloseComponent();
								b5.AddMarkupContent(364, " ");
								b5.OpenComponent<Button>(365);
								b5.AddComponentParameter(366, "Classes", new Enum[] { Margin.Me4, FontSize.Xs });
								b5.AddComponentParameter(367, "Color", ButtonColor.Link);
								b5.AddComponentParameter(368, "Text", _resendCodeCaption);
								b5.AddComponentParameter(369, "OnClick", EventCallback.Factory.Create<Button>(this, async () =>
								{
									// The button disables itself, then repeats the normal send
									// flow. That flow also reruns GoToActivationPage, which clears
									// the boxes and restarts the countdown.
									_resendBtn.Enabled = false;
									await ActivationSendCodeBtnClick();
								}));
								b5.AddComponentReferenceCapture(370, value => _resendBtn = (Button)value);
								b5.CloseComponent();
							}));
							b4.CloseComponent();
						}
					}));
					b3.CloseComponent();
				}));
				b2.AddComponentReferenceCapture(371, value => _activationDiv = (Div)value);
				b2.CloseComponent();
			}));
			__builder.CloseComponent();
		}
	}       

	/// <summary>
	/// Sets defaults before the async load overrides them. Auto-reset keeps the timer ticking every
	/// second until TimerCallback or GoToActivationPage stops it. The handler is attached once
	/// here, so Start and Stop elsewhere do not add duplicate subscriptions.
	/// </summary>
	protected override void OnInitialized()
	{
		base.OnInitialized();

		_selectTIN = true;
		SelectedActivationKind = ActivationKind.SMS;
		SelectedOption = ActivationKind.SMS.GetDescription();

		_scodeTimer.AutoReset = true;
		_scodeTimer.Elapsed += TimerCallback;
	}

	/// <summary>
	/// Loads the taxpayer and tenant TINs; the null-forgiving operators assume both infos are
	/// present. Only non-physical tenants fetch contact info here, because physical-person tenants
	/// pick a TIN first and DoSelectTIN fetches it then. A failed fetch shows an alert, and the
	/// kind is then chosen from whatever _contactInfo holds.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();

		_tin = (await TenantState.TaxpayerInfo)!.TIN;
		_tenanttin = (await TenantState.TenantInfo)!.TIN;
		_selectedTin = _tenanttin;
		var tenantType = (await TenantState.TenantInfo).TenantType;
		_canChangeVAT = tenantType == TenantType.Physical;

		if (!_canChangeVAT)
		{
			try
			{
				_contactInfo = await Http.GetModel<OfficialContactInfo>("activation/contactinfo");
			}
			catch (Exception e)
			{
				await Alert.ShowAlertError(e.Message, Common.Localization.GlobalResources.sError);
			}

			// Choice order: SMS when a phone exists, otherwise email. When both are empty, the
			// check below overrides this with Credentials and credentials-only mode.
			if (string.IsNullOrEmpty(_contactInfo.Phone))
				SelectedActivationKind = ActivationKind.Email;
			else
				SelectedActivationKind = ActivationKind.SMS;
			if (string.IsNullOrEmpty(_contactInfo.Phone) && string.IsNullOrEmpty(_contactInfo.Email))
			{
				SelectedActivationKind = ActivationKind.Credentials;
				_onlyCredentials = true;
			}

			SelectedOption = SelectedActivationKind.GetDescription();
		}


		_loaded = true;
		// Re-renders with the loaded data, marshalled to the renderer's context.
		await InvokeAsync(StateHasChanged);
	}

	/// <summary>
	/// After any render that follows loading, removes the body attribute that marks the page as
	/// loading. It repeats on later renders, with no effect once the attribute is gone.
	/// </summary>
	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		await base.OnAfterRenderAsync(firstRender);

		if (_loaded)
		{
			await JS.InvokeVoidAsync("document.body.removeAttribute",
				"data-kt-app-page-loading");
		}
	}

	/// <summary>
	/// Computes the time left from the fixed start time, so late or skipped ticks do not drift. For
	/// example, a tick 2.1 s after _lastUpdate gives 2.9 s left and the caption "(3)". When the
	/// time reaches zero the timer stops, the plain caption returns, and Resend and Previous are
	/// enabled unless an activation is running.
	/// </summary>
	private void TimerCallback(object sender, ElapsedEventArgs e)
	{
		_timeLeft = _lastUpdate.AddSeconds(DISABLE_TIMEOUT) - DateTime.UtcNow;

		if (_timeLeft.TotalSeconds <= 0)
		{
			_scodeTimer.Stop();
			_resendBtn.Enabled = !_activationInProgress;
			_previousBtn.Enabled = !_activationInProgress;
			_previousCaption = LocalResources.sActivatePrevious;
		}
		else
		{
			_resendBtn.Enabled = _activationInProgress;
			_previousBtn.Enabled = _activationInProgress;
			_previousCaption = $"{LocalResources.sActivatePrevious} ({Math.Round(_timeLeft.TotalSeconds)})";
		}

		// Elapsed runs off the renderer's thread, so the re-render is queued through InvokeAsync.
		InvokeAsync(StateHasChanged);
	}

	private Task ResendCode()
	{
		return Task.CompletedTask;
	}

	/// <summary>
	/// Shared by the Send Code and Resend buttons. Any SelectedOption other than "sms" maps to
	/// Email. Channel controls are disabled and the spinner runs while the code is sent and the
	/// entry panel opens. On failure an alert is shown and the page stays where it was. The finally
	/// block restores the controls either way.
	/// </summary>
	private async Task ActivationSendCodeBtnClick()
	{
		SelectedActivationKind =
			SelectedOption == "sms" ? ActivationKind.SMS : ActivationKind.Email;
		DisableActivationKindButtons(true);
		await _activationSendCodeBtn.StartIndicator();

		try
		{
			await SendCode();
			await GoToActivationPage();
		}
		catch (Exception e)
		{
			await Alert.ShowAlertError(e.Message, Common.Localization.GlobalResources.sError);
		}
		finally
		{
			DisableActivationKindButtons(false);
			await _activationSendCodeBtn.StopIndicator();
		}
	}

	private async Task SendCode()
	{
		// Posts with no body to the SMS or email endpoint, chosen by the current kind. Any
		// exception from the post or from EnsureSuccess reaches the caller's catch. The response
		// body is read but not used.
		using var resp = await Http.PostAsync(SelectedActivationKind == ActivationKind.SMS ? "activation/sendsmscode" : "activation/sendemailcode", null);
		await resp.EnsureSuccess();
		await resp.Content.ReadAsStringAsync();
	}

	/// <summary>
	/// Switches to credential entry without contacting the server first.
	/// </summary>
	private async Task ActivationAadeLinkClick()
	{
		SelectedActivationKind = ActivationKind.Credentials;
		await GoToActivationPage();
	}

	/// <summary>
	/// Opens the entry panel. It resets the countdown anchor, swaps the panels and empties every
	/// input. Credentials mode needs no wait, so the timer is stopped and the navigation buttons
	/// are enabled. Code mode disables Activation, Resend and Previous and starts the one-second
	/// timer. Focusing the first box runs on a task that is not awaited.
	/// </summary>
	private async Task GoToActivationPage()
	{
		_lastUpdate = DateTime.UtcNow;
		_timeLeft = TimeSpan.FromSeconds(DISABLE_TIMEOUT);

		await _activationKindDiv.Hide();
		await _activationDiv.Show();
		ClearInputEdits();

		if (SelectedActivationKind == ActivationKind.Credentials)
		{
			_activationBtn.Enabled = false;
			_resendBtn.Enabled = true;
			_previousBtn.Enabled = true;
			_previousCaption = LocalResources.sActivatePrevious;
			_scodeTimer.Stop();
		}
		else
		{
			_activationBtn.Enabled = false;
			_resendBtn.Enabled = false;
			_previousBtn.Enabled = false;
			_previousCaption = $"{LocalResources.sActivatePrevious} ({Math.Round(_timeLeft.TotalSeconds)})";
			_scodeTimer.Start();
			_ = Task.Run(async () => { await _in1.Focus(); });
		}

		await InvokeAsync(StateHasChanged);
	}

	/// <summary>
	/// Restores the kind from the radio selection, because the link may have set it to Credentials,
	/// then swaps back to the choice panel.
	/// </summary>
	private async Task GoToActivationKindPage()
	{
		SelectedActivationKind = SelectedOption == "sms" ? ActivationKind.SMS : ActivationKind.Email;
		await _activationDiv.Hide();
		await _activationKindDiv.Show();
	}

	/// <summary>
	/// Posts either the username and password or the six-character code to the matching endpoint.
	/// On success it navigates to "/" when the tenant is initialized and to "/initiate" otherwise.
	/// On failure it alerts, clears and re-enables the inputs and stops the spinner. The success
	/// path leaves the spinner running while the page navigates. The in-progress flag is cleared in
	/// every case.
	/// </summary>
	private async Task DoActivation()
	{
		_activationInProgress = true;

		DisableButtons(true);
		DisableInputEdits(true);
		await _activationBtn.StartIndicator();

		try
		{
			try
			{
				if (SelectedActivationKind == ActivationKind.Credentials)
				{
					await Http.Post("activation/activateAADE", new { username = _username.GetValue(), password = _password.GetValue() });
				}
				else
				{
					var code = GetInCode();
					// The code string can contain spaces for empty boxes. The activation button is
					// enabled only when none remain.
					await Http.Post("activation/activateOTP", code);
				}

				if (TenantState.IsInitialized)
				{
					TenantState.NavigateTo("/", true);
				}
				else
				{
					TenantState.NavigateTo("/initiate", true);
				}
			}
			catch (Exception e)
			{
				await Alert.ShowAlertError(e.Message, Common.Localization.GlobalResources.sError);
				ClearInputEdits();
				DisableButtons(false);
				DisableInputEdits(false);
				await _activationBtn.StopIndicator();
			}
		}
		finally
		{
			_activationInProgress = false;
		}
	}

	/// <summary>
	/// Refreshes both TINs and returns to the TIN selection screen. _selectedTin keeps its last
	/// value. Invoked from an EventCallback, so Blazor re-renders after it completes.
	/// </summary>
	private async Task GoToSelectTinPage()
	{
		_tin = (await TenantState.TaxpayerInfo)!.TIN;
		_tenanttin = (await TenantState.TenantInfo)!.TIN;
		_selectTIN = true;
	}

	/// <summary>
	/// Posts the chosen TIN, refreshes tenant info and fetches the contact info for that TIN. It
	/// then applies the same channel-choice rules as initialisation. _onlyCredentials is reset
	/// before re-evaluation, so a previous TIN's result does not carry over. Only a fully
	/// successful run leaves the TIN screen; any exception keeps it shown with an alert.
	/// </summary>
	private async Task DoSelectTIN()
	{
		DisableButtons(true);
		await _selectTINBtn.StartIndicator();
		try
		{
			await Http.Post("activation/UpdateTaxpayerTIN", _selectedTin);
			TenantState.UpdateTenantInfo();

			_contactInfo = await Http.GetModel<OfficialContactInfo>("activation/contactinfo");

			if (string.IsNullOrEmpty(_contactInfo.Phone))
				SelectedActivationKind = ActivationKind.Email;
			else
				SelectedActivationKind = ActivationKind.SMS;

			_onlyCredentials = false;
			if (string.IsNullOrEmpty(_contactInfo.Phone) && string.IsNullOrEmpty(_contactInfo.Email))
			{
				SelectedActivationKind = ActivationKind.Credentials;
				_onlyCredentials = true;
			}

			SelectedOption = SelectedActivationKind.GetDescription();
			
			_tin = (await TenantState.TaxpayerInfo).TIN;

			_selectTIN = false;
		}
		catch (Exception e)
		{
			_selectTIN = true;
			await Alert.ShowAlertError(e.Message, Common.Localization.GlobalResources.sError);
		}
		finally
		{
			DisableButtons(false);
			await _selectTINBtn.StopIndicator();
		}
	}

	/// <summary>
	/// Assigns the property to itself to rerun the setter's validation on the current text. If any
	/// error exists the editor stays open. Otherwise the typed value becomes _selectedTin, the
	/// select button is re-enabled, and the editor is closed and emptied.
	/// </summary>
	private void OnCustomTinConfirmation()
	{
		CustomTinValue = _modelToSubmit.CustomTinValue;
		if (_formValidationErrors?.Any() == true)
		{
			_showCustomTinInput = true;
		}
		else
		{
			_selectedTin = CustomTinValue;
			_selectTINBtn.Enabled = true;
			_showCustomTinInput = false;
			_customtin.SetValue(null);
			_formValidationErrors.Clear();
		}
	}

	/// <summary>
	/// Discards the typed value and its errors while keeping the previously selected TIN.
	/// </summary>
	private void OnCustomTinCancel()
	{
		_selectTINBtn.Enabled = true;
		_showCustomTinInput = false;
		_customtin.SetValue(null);
		_formValidationErrors.Clear();
	}

	/// <summary>
	/// Moves focus forward only when the current box holds exactly one character and the key was a
	/// digit, so keys such as Backspace or Tab leave focus in place. The activation button state is
	/// rechecked after every key.
	/// </summary>
	private async Task DoKeyUp(InputEdit current, InputEdit next, string key)
	{
		if (current.GetValue()?.Length == 1 && int.TryParse(key, out _))
		{
			await next.Focus();
		}

		CheckActivationButton();
	}

	/// <summary>
	/// Each of these handlers binds one box to its successor in the focus chain.
	/// </summary>
	private async Task InKeyUp1(KeyboardEventArgs args)
	{
		await DoKeyUp(_in1, _in2, args.Key);
	}

	private async Task InKeyUp2(KeyboardEventArgs args)
	{
		await DoKeyUp(_in2, _in3, args.Key);
	}

	private async Task InKeyUp3(KeyboardEventArgs args)
	{
		await DoKeyUp(_in3, _in4, args.Key);
	}

	private async Task InKeyUp4(KeyboardEventArgs args)
	{
		await DoKeyUp(_in4, _in5, args.Key);
	}

	private async Task InKeyUp5(KeyboardEventArgs args)
	{
		await DoKeyUp(_in5, _in6, args.Key);
	}

	/// <summary>
	/// The last box has no successor. A completed digit blurs it and moves focus to the activation
	/// button.
	/// </summary>
	private async Task InKeyUp6(KeyboardEventArgs args)
	{
		if (_in6.GetValue()?.Length == 1 && int.TryParse(args.Key, out _))
		{
			await _in6.Blur();
			_ = Task.Run(async () => { await _activationBtn.Focus(); });
		}

		CheckActivationButton();
	}

	/// <summary>
	/// Always returns six characters, one per box, with a space for any empty box. For example,
	/// boxes 1, 2, empty, 4, 5, 6 give "12 456".
	/// </summary>
	private string GetInCode()
	{
		var b = new StringBuilder();
			
		b.Append(string.IsNullOrEmpty(_in1.GetValue()) ? " " : _in1.GetValue() );
		b.Append(string.IsNullOrEmpty(_in2.GetValue()) ? " " : _in2.GetValue() );
		b.Append(string.IsNullOrEmpty(_in3.GetValue()) ? " " : _in3.GetValue() );
		b.Append(string.IsNullOrEmpty(_in4.GetValue()) ? " " : _in4.GetValue() );
		b.Append(string.IsNullOrEmpty(_in5.GetValue()) ? " " : _in5.GetValue() );
		b.Append(string.IsNullOrEmpty(_in6.GetValue()) ? " " : _in6.GetValue() );

		return b.ToString();
	}

	/// <summary>
	/// For credentials, both fields must be non-empty. For a code, all six boxes must be filled,
	/// which is detected by the absence of a space in GetInCode.
	/// </summary>
	private void CheckActivationButton()
	{
		if (SelectedActivationKind == ActivationKind.Credentials)
			_activationBtn.Enabled = !string.IsNullOrEmpty(_username.GetValue()) &&
			                         !string.IsNullOrEmpty(_password.GetValue());
		else
			_activationBtn.Enabled = !GetInCode().Contains(" ");
	}

	/// <summary>
	/// The guards skip references not captured yet. The username and password inputs exist only in
	/// credentials mode, and the six boxes only in code mode.
	/// </summary>
	private void DisableInputEdits(bool dis)
	{
		if (_in1 != null!) _in1.Enabled = !dis;
		if (_in2 != null!) _in2.Enabled = !dis;
		if (_in3 != null!) _in3.Enabled = !dis;
		if (_in4 != null!) _in4.Enabled = !dis;
		if (_in5 != null!) _in5.Enabled = !dis;
		if (_in6 != null!) _in6.Enabled = !dis;
		if (_username != null!) _username.Enabled = !dis;
		if (_password != null!) _password.Enabled = !dis;
	}

	/// <summary>
	/// Uses the same guards. Called when the entry panel opens and after a failed activation.
	/// </summary>
	private void ClearInputEdits()
	{
		if (_in1 != null!) _in1.SetValue("");
		if (_in2 != null!) _in2.SetValue("");
		if (_in3 != null!) _in3.SetValue("");
		if (_in4 != null!) _in4.SetValue("");
		if (_in5 != null!) _in5.SetValue("");
		if (_in6 != null!) _in6.SetValue("");
		if (_username != null!) _username.SetValue("");
		if (_password != null!) _password.SetValue("");
	}

	/// <summary>
	/// _selectTINBtn exists only while the TIN form has been rendered, and Resend only in code
	/// mode, hence the guards.
	/// </summary>
	private void DisableButtons(bool dis)
	{
		if (_activationBtn != null!) _activationBtn.Enabled = !dis;
		if (_previousBtn != null!) _previousBtn.Enabled = !dis;
		if (_resendBtn != null!) _resendBtn.Enabled = !dis;
		if (_selectTINBtn != null!) _selectTINBtn.Enabled = !dis;
	}

	/// <summary>
	/// Locks the Send Code button and both radios while a code is being requested. The radios exist
	/// only when their channel has contact data.
	/// </summary>
	private void DisableActivationKindButtons(bool dis)
	{
		if (_activationSendCodeBtn != null!) _activationSendCodeBtn.Enabled = !dis;
		if (_smsRadioItem != null!) _smsRadioItem.Enabled = !dis;
		if (_emailRadioItem != null!) _emailRadioItem.Enabled = !dis;
	}

	/// <summary>
	/// The Description values double as SelectedOption strings; "sms" and "email" must match the
	/// radio Values.
	/// </summary>
	private enum ActivationKind
	{
		[Description("sms")] SMS = 0,
		[Description("email")] Email = 1,
		[Description("credentials")] Credentials = 2
	}
	
	/// <summary>
	/// Holds the custom TIN text. The empty-string default means the CustomTinValue getter never
	/// returns null on the first render.
	/// </summary>
	private record TinInput
	{
		[Required(AllowEmptyStrings = false, ErrorMessageResourceType = typeof(LocalResources),
		          ErrorMessageResourceName = nameof(LocalResources.sIsRequired))]
		public string CustomTinValue { get; set; } = string.Empty;
	}
}
