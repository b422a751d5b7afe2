/// <summary>
/// Returns the text of each readable in-game document, such as letters, diary entries, notes,
/// newspaper pages and a tale split into six pages, in the language named by Settings.Lang. Each
/// property is an expression-bodied getter. Its chain of conditional operators compares
/// Settings.Lang with ENG, IT, RU, DE, SP, FR and PT and falls through to string.Empty, so nothing
/// is cached and a language change takes effect on the next read. The three page methods at the end
/// map a 1-based page number to one of these properties and give string.Empty for any other number.
/// The class keeps no state; line breaks, tabs and rich-text size, colour, strike and italic tags
/// are embedded in the strings and returned unchanged.
/// </summary>
public static class Texts
{
	/// <summary>
	/// Markup-free version of the letter that LibraryLetterRewritten repeats with edits, so
	/// changing a sentence in one translation here usually means changing the matching struck or
	/// unchanged sentence there too. Line breaks are \r\n escapes in ordinary (non-verbatim)
	/// literals, which become CR and LF characters; Environment.NewLine is not used, so the break
	/// is the same on every platform. Separator lines differ: ENG uses "\r\n \r\n" and PT "\r\n
	/// \r\n", leaving a line of spaces, while the rest use "\r\n\r\n". ENG and PT also end with a
	/// trailing break after the signature.
	/// </summary>
	public static string LibraryLetterOriginal =>
		Settings.Lang == "ENG"
		? "Dear Samuel,\r\n \r\nI’m going away for a while at my mother’s request. I need to meet McCormick ’s spoilt son. \r\nThough they didn’t mention it, I know they want me to marry him.\r\nI’ll return to you My Love and we’ll escape. \r\nI’ll never belong to anyone else but You. \r\n\r\nAnna\r\n"
		: Settings.Lang == "IT"
		? "Caro Samuel,\r\n\r\nandrò via per un po’ su richiesta \r\ndi mia madre. Devo incontrare \r\nil figlio viziato di McCormick. \r\nAnche se non me l'hanno detto chiaramente, so che vogliono \r\nche io lo sposi.\r\nTornerò da te, Amore Mio, e scapperemo insieme.\r\nNon apparterrò mai a nessun altro \r\nse non a Te.\r\n\r\nAnna"
		: Settings.Lang == "RU"
		? "Дорогой Сэмюэль,\r\n\r\nЯ ненадолго уеду по просьбе матушки.Мне нужно встретиться с ужасным сыном Маккормиков.\r\nОб этом не говорится в открытую, но, скорее всего, они хотят сосватать меня ему.\r\nЯ вернусь к тебе, любовь моя, и мы сбежим.\r\nЯ буду только твоей.\r\n\r\nАнна"
		: Settings.Lang == "DE"
		? "Lieber Samuel,\r\n\r\nIch gehe auf Wunsch meiner Mutter eine Weile fort. Ich muss McCormicks verdorbenen Sohn treffen. \r\nObwohl sie es nicht erwähnten, weiß ich, dass sie mich mit ihm verheiraten wollen.\r\nIch werde zu dir zurückkehren,mein Liebster und wir werden fliehen.\r\nIch werde nie jemand anderem als dir gehören.\r\n\r\nAnna"
		: Settings.Lang == "SP"
		? "Querido Samuel,\r\n\r\nMe voy a ausentar un tiempo a petición de mi madre. \r\nTengo que conocer al condenado hijo de McCormick.\r\nAunque no lo han dicho, sé que quieren que me case con él.\r\nVolveré contigo, amor mío, y nos fugaremos.\r\nNunca perteneceré a nadie excepto a ti.\r\n\r\nAnna"
		: Settings.Lang == "FR"
		? "Cher Samuel,\r\n\r\nJe dois m’absenter quelque temps à la demande de ma mère afin de rencontrer l’insupportable fils McCormick.\r\nBien qu’ils n’en aient rien dit, je sais qu’ils veulent que je l’épouse.\r\nJe vous reviendrai, mon amour, et nous fuirons ensemble.\r\nJe n’appartiendrai jamais à personne d’autre qu’à vous.\r\n\r\nAnna"
		: Settings.Lang == "PT"
		? "Querido Samuel,\r\n  \r\nVou embora por um tempo a pedido de minha mãe. Preciso conhecer o filho mimado McCormick. \r\nApesar de não terem mencionado isso, eu sei que eles querem que eu me case com ele. \r\nEu voltarei para você Meu Amor e fugiremos. Eu jamais serei de alguém que não Você. .\r\n\r\nAnna"
		: string.Empty;

	/// <summary>
	/// Shows the letter with its edits marked in rich text. Trace the ENG edit
	/// "&lt;#8b0000&gt;&lt;s&gt;&lt;color=black&gt;spoilt
	/// son&lt;/color&gt;&lt;/s&gt;&lt;size=-4&gt;charming son&lt;/size&gt;&lt;/color&gt;": the
	/// outer tag sets colour #8b0000 and &lt;s&gt; starts a strike-through. The inner black colour
	/// covers only the old words, then &lt;/color&gt; drops back to #8b0000 and &lt;/s&gt; ends the
	/// strike. The new words follow at size offset -4, and the final &lt;/color&gt; closes #8b0000.
	/// The struck sentence block reuses the same opening tags. FR wraps the whole letter in
	/// &lt;size=-4&gt; and PT in two nested &lt;size=-2&gt;, closed only at the very end, so added
	/// text must go before those closing tags.
	/// </summary>
	public static string LibraryLetterRewritten =>
		Settings.Lang == "ENG"
		? "Dear Samuel,\r\n \r\nI’m going away for a while at my mother’s request. I need to meet McCormick ’s <#8b0000><s><color=black>spoilt son</color></s><size=-4>charming son</size></color> \r\nThough they didn’t mention it, I know they want me to marry him. \r\n<#8b0000><s><color=black>I’ll return to you My Love and we’ll escape. \r\nI’ll never belong to anyone else but You. </color></s>\r\nI’m going to fulfill my God-given responsibility and marry him.\r\n\r\nI wish you all the best.\r\n\r\nAnna"
		: Settings.Lang == "IT"
		? "Caro Samuel, \r\n \r\nandrò via per un po’ su richiesta di mia madre. Devo incontrare il <#8b0000><s><color=black>figlio viziato</color></s><size=-4>figlio affascinante</size></color> \r\ndi McCormick. Anche se non me l'hanno detto chiaramente, so che vogliono che io lo sposi.  \r\n<#8b0000><s><color=black>Tornerò da te, Amore Mio, e scapperemo insieme.\r\nNon apparterrò mai a nessun altro se non a Te. </color></s>\r\nIntendo rispettare la responsabilità affidatami da Dio e sposarlo.\r\n\r\nTi auguro il meglio.\r\n\r\nAnna"
		: Settings.Lang == "RU"
		? "Дорогой Сэмюэль,\r\n \r\nЯ ненадолго уеду по просьбе матушки. Мне нужно встретиться с <#8b0000><s><color=black>ужасным сыном</color></s><size=-4>милым сыном</size></color> \r\nМаккормиков. Об этом не говорится в открытую, но, скорее всего, они хотят сосватать меня ему.  \r\n<#8b0000><s><color=black> Я вернусь к тебе, любовь моя, и мы сбежим. \r\nЯ буду только твоей. </color></s>\r\nЯ выполню дело, угодное Господу, и выйду за него.\r\n\r\nЖелаю тебе всего наилучшего.\r\n\r\nАнна"
		: Settings.Lang == "DE"
		? "Lieber Samuel,\r\n\r\nIch gehe auf Wunsch meiner Mutter eine Weile fort. Ich muss McCormicks <#8b0000><s><color=black>verdorbenen Sohn</color></s><size=-4>charmanten Sohn</size></color> \r\ntreffen. Obwohl sie es nicht erwähnten, weiß ich, dass sie mich mit ihm verheiraten wollen.  \r\n<#8b0000><s><color=black>ch werde zu dir zurückkehren,mein Liebster und wir werden fliehen.\r\nIch werde nie jemand anderem als dir gehören. </color></s>\r\nIch werde meine gottgegebenen Verantwortung erfüllen und ihn heiraten\r\n\r\nIch wünsche dir das Beste.\r\n\r\nAnna"
		: Settings.Lang == "SP"
		? "Querido Samuel,\r\n\r\nMe voy a ausentar un tiempo a petición de mi madre. Tengo que conocer al <#8b0000><s><color=black>condenado</color></s><size=-4>encantador</size></color> \r\nhijo de McCormick. Aunque no lo han dicho, sé que quieren que me case con él.  \r\n<#8b0000><s><color=black>Volveré contigo, amor mío, y nos fugaremos.\r\nNunca perteneceré a nadie excepto a ti. </color></s>\r\nVoy a cumplir con mi responsabilidad ante Dios y a casarme con él.\r\n\r\nTe deseo lo mejor.\r\n\r\nAnna"
		: Settings.Lang == "FR"
		? "<size=-4>Cher Samuel,\r\n \r\nJe dois m’absenter quelque temps à la demande de ma mère afin de rencontrer <#8b0000><s><color=black>l’insupportable fils</color></s><size=-4>\r\nle charmant fils</size></color> \r\nMcCormick. Bien qu’ils n’en aient rien dit, je sais qu’ils veulent que je l’épouse. \r\n<#8b0000><s><color=black>Je vous reviendrai, mon amour, et nous fuirons ensemble.\r\nJe n’appartiendrai jamais à personne d’autre qu’à vous. </color></s>\r\nJe vais accomplir la responsabilité qui m’a été confiée par le Seigneur et devenir sa femme.\r\n\r\nJe vous souhaite de trouver le bonheur, vous aussi.\r\n\r\nAnna</size>\r\n"
		: Settings.Lang == "PT"
		? "<size=-2><size=-2>Querido Samuel,\r\n \r\nVou embora por um tempo a pedido de minha mãe. Preciso conhecer o <#8b0000><s><color=black>filho mimado</color></s><size=-4>\r            filho encantador</size></color> de McCormick.\r\nApesar de não terem mencionado isso, eu sei que eles querem que eu me case com ele. \r\n<#8b0000><s><color=black>Eu voltarei para você Meu Amor e fugiremos. \r\nEu jamais serei de alguém que não Você.</color></s>\r\nEu vou cumprir minha responsabilidade dada por Deus e me casarei com ele.\r\n\r\nDesejo tudo de melhor para você.\r\n\r\nAnna</size>\r\n</size>\r\n"
		: string.Empty;

	/// <summary>
	/// Here the tests run ENG, IT, DE, SP, RU, FR, PT, unlike the ENG, IT, RU order most properties
	/// use. Because the codes are distinct, the order changes no result, only the number of
	/// comparisons: ENG matches on the first, RU on the fifth, PT on the seventh. An unknown or
	/// null Settings.Lang fails all seven before string.Empty is returned. The test is an exact ==
	/// match, so "eng" or "ENG " also yields string.Empty. Every translation but PT ends with
	/// "\r\n" after the signature.
	/// </summary>
	public static string AtticLetter =>
		Settings.Lang == "ENG"
		? "Dear Anyone,\r\n\r\nHope someone gets this letter. Mr. McCormic trapped me here. I have been locked up here like Abigail was under those stairs. At night, I don’t hear the pounding anymore. Hopefully, She managed to escape. They’ve locked me up and won’t let me go. It doesn't matter how hard I pound on the door, or how many letters I write.\r\nSomebody, please help me!\r\n\r\nMargaret\r\n"
		: Settings.Lang == "IT"
		? "Caro lettore,\r\n \r\nSpero che qualcuno possa ricevere questa lettera. Mr. McCormick mi ha intrappolato qui.Sono rinchiusa quassù proprio come lo era Abigail sotto quelle scale. Di notte, non sento più battere. Spero che sia riuscita a scappare. Mi hanno rinchiuso qui e non mi lasceranno andare.\r\nNon importa quanto io possa battere i pugni sulla porta o quante lettere io scriva. Qualcuno mi aiuti, per favore! \r\n \r\nMargaret\r\n"
		: Settings.Lang == "DE"
		? "Ihr Lieben,\r\n\r\nIch hoffe, dieser Brief erreicht jemanden. Mr. McCormick hat mich hier eingesperrt. Ich bin wie Abigail unter dieser Treppe eingeschlossen. Nachts höre ich das Hämmern nicht mehr. Hoffentlich konnte sie entkommen. Sie haben mich eingesperrt und lassen mich nicht gehen. Egal wie stark ich gegen die Tür poche oder wie viele Briefe ich schreibe. \r\nIrgendjemand helfe mir bitte!\r\n\r\nMargaret\r\n"
		: Settings.Lang == "SP"
		? "Querido Quiensea,\r\n\r\nEspero que esta carta le llegue a alguien. El señor McCormick me ha dejado atrapada. Me han encerrado aquí como a Abigail bajo las escaleras. Por las noches ya no oigo el golpeteo. Con suerte ha logrado escapar. Me han encerrado y no me van a liberar. Da igual lo fuerte que golpee en la puerta o cuántas cartas escriba. Que alguien me ayude, ¡por favor!\r\n\r\nMargaret\r\n"
		: Settings.Lang == "RU"
		? "Дорогой незнакомец,\r\n \r\nНадеюсь, кто-нибудь найдет это письмо. Меня запер тут мистер Маккормик.Меня закрыли тут так же, как и Эбигейл под той лестницей. Я больше не слышу стуков по ночам. Надеюсь, ей удалось сбежать. Они заперли меня тут и не отпускают. Я могу сутками напролет стучать в дверь и писать бесчисленное количество писем.\r\nПрошу, кто-нибудь, помогите!..\r\n \r\nМаргарет\r\n"
		: Settings.Lang == "FR"
		? "À vous, qui que vous soyez,\r\n \r\nFasse le Seigneur que quelqu’un lise cette lettre ! M. McCormick m’a enfermée. J’ai été enfermée là-haut comme Abigail l’avait été sous les escaliers, mais je ne l’entends plus crier la nuit. J’espère qu’elle a réussi à s’échapper. Quant à moi, j’ai beau frapper à la porte sans relâche et écrire lettre après lettre, ils refusent de me laisser sortir...\r\nAidez-moi, je vous en supplie !\r\n \r\nMargaret\r\n"
		: Settings.Lang == "PT"
		? "Caro leitor, \r\n \r\nEspero que alguém receba essa carta. O Sr. McCormic me prendeu aqui. Fui trancado como Abigail havia sido debaixo daquelas escadas. À noite, já não escuto mais as batidas. Com sorte, ela conseguiu escapar. Eles me trancaram e não me deixam sair. \r\nNão importa o quão forte eu bata na porta ou quantas cartas escreva. Alguém me ajude por favor! \r\n \r\nMargaret"
		: string.Empty;

	/// <summary>
	/// Short letter with no markup; only ENG ends in a trailing "\r\n". The Cyrillic, accented and
	/// typographic characters (’, —, …) are written directly in the literals rather than as
	/// escapes, so the source must be saved in an encoding that keeps them, such as UTF-8, or the
	/// returned text changes. IT places "\r\n" in the middle of sentences, so its line layout is
	/// fixed by the string itself and does not match ENG line for line.
	/// </summary>
	public static string SecretRoomLetter =>
		Settings.Lang == "ENG"
		? "To My Dearest Margaret,\r\n\r\nI locked myself in. They can't reach me. If you get my note, please come for me. I will know if you are here. I will let you in, but not them. Let’s escape together. Just the two of us.\r\n\r\nAbigail\r\n"
		: Settings.Lang == "IT"
		? "Per la mia carissima Margaret, \r\n\r\nmi sono chiusa dentro. Non possono raggiungermi.Se ricevi il mio biglietto, \r\nti prego di venirmi a cercare. Lo capirò se sei tu.Lascerò entrare te, ma certamente non loro. Fuggiamo me. \r\nSolo noi due.\r\n\r\nAbigail"
		: Settings.Lang == "RU"
		? "Моей дражайшей Маргарет,\r\n\r\nЯ закрыла дверь. Им до меня не добраться. Если получишь мою записку, прошу, приди за мной. Я узнаю, что это ты. Тебя впущу, их — нет. Давай спасемся вместе. Только ты и я.\r\n\r\nЭбигейл"
		: Settings.Lang == "DE"
		? "Meine liebste Margaret,\r\n\r\nich habe mich selbst eingeschlossen. Sie können mich nicht erreichen. Wenn du diese Nachricht erhältst, bitte komm zu mir. Ich werde wissen, wenn du hier bist. Ich werde dich hereinlassen, aber nicht sie. Lass uns zusammen fliehen. Nur wir beide.\r\n\r\nAbigail"
		: Settings.Lang == "SP"
		? "Mi querida Margaret,\r\n\r\nMe he encerrado. No pueden alcanzarme. Si te llega mi nota, por favor, ven a por mí. Sabré que has venido. Te dejaré entrar, pero a ellos no. Escapémonos juntas. Las dos solas.\r\n\r\nAbigail"
		: Settings.Lang == "FR"
		? "Chère Margaret,\r\n\r\nJe me suis enfermée là où ils ne peuvent m’atteindre. Si vous trouvez ce message, venez me retrouver. Lorsque vous serez là, je le saurai. Je vous laisserai entrer, mais pas eux. Nous nous échapperons ensemble, juste vous et moi.\r\n\r\nAbigail"
		: Settings.Lang == "PT"
		? "Para minha querida Margaret, \r\n \r\nEu me tranquei aqui dentro. Eles não me podem alcançar. Se você receber minha nota, por favor venha até mim. Saberei que você esta aqui. Eu deixarei você entrar, mas não eles. Vamos fugir juntas. Apenas nós duas.\r\n \r\nAbigail"
		: string.Empty;

	/// <summary>
	/// Written as + concatenations of string literals, which the C# compiler joins into one
	/// constant, so splitting a translation across source lines has no run-time cost. The layout of
	/// the pieces in the source has no effect on the result; only the "\r\n" pieces create line
	/// breaks. IT, RU, DE and SP end with a trailing "\r\n" while ENG, FR and PT do not. FR and PT
	/// break their sentence after "de ma chambre, " and "meu quarto, ", putting the rest on a third
	/// line.
	/// </summary>
	public static string NoteForBell =>
		Settings.Lang == "ENG"
		? "Sister, " +
		  "\r\n" +
		  "If you need something from the storage room opposite my room, just ring for the servant two times"
		: Settings.Lang == "IT"
		? "Sorella, " +
		  "\r\n" +
		  "se dovessi aver bisogno di qualcosa dal magazzino di fronte camera mia, " +
		  "suona due volte per richiamare il servo." +
		  "\r\n"
		: Settings.Lang == "RU"
		? "Сестра, " +
		  "\r\n" +
		  "Если тебе понадобится что-то из кладовой напротив моей комнаты, просто позвони два раза в колокольчик для прислуги." +
		  "\r\n"
		: Settings.Lang == "DE"
		? "Schwester," +
		  "\r\n" +
		  "wenn du etwas aus dem Lagerraum gegenüber meines Zimmers brauchst, klingele einfach zweimal nach dem Diener" +
		  "\r\n"
		: Settings.Lang == "SP"
		? "Hermana," +
		  "\r\n" +
		  "Si necesitas algo del almacén frente a mi habitación, llama dos veces al criado." +
		  "\r\n"
		: Settings.Lang == "FR"
		? "Chère sœur, " + "\r\n" +
		  "Si jamais tu as besoin de prendre quelque chose dans la réserve située en face de ma chambre, " + "\r\n" +
		  "tu n’as qu’à sonner deux fois pour appeler le serviteur."
		: Settings.Lang == "PT"
		? "Irmã, " + "\r\n" +
		  "Se você precisar de alguma coisa da despensa que fica no canto oposto ao meu quarto, " + "\r\n" +
		  "só precisa de tocar na campainha duas vezes para chamar o criado."
		: string.Empty;

	/// <summary>
	/// At each + join the pieces run straight on, so a piece ending in a space, followed by one
	/// without a leading "\r\n", continues the same line. In ENG, for example, "...hunting at
	/// night, " and "the most valuable knowledge..." form one line, while pieces that end in "\r\n"
	/// start a new one. SP breaks its opening sentence after "cazar", spreading it over two lines
	/// where the other languages keep it on one. RU's blank line is " \r\n" and holds a single
	/// space. Only PT ends with a trailing break, and no translation uses markup.
	/// </summary>
	public static string PergamenAtLibrary =>
		Settings.Lang == "ENG"
		? "Sometimes you must hunt for knowledge, not just beasts. \r\n" +
		  "And since the most dangerous predators are supposed to be hunting at night, " +
		  "the most valuable knowledge is to be hunted in the dark. \r\n" +
		  "\r\n" +
		  "Absence of light will draw the beasts you are looking for."
		: Settings.Lang == "IT"
		? "A volte bisogna dare la caccia alla verità, non solo alle bestie.\r\n" +
		  "E dato che si dice che i predatori più feroci caccino di notte, " +
		  "la più grande conoscenza è rappresentata dall'essere cacciati nell'oscurità.\r\n" +
		  "\r\n" +
		  "L'assenza di luce attirerà le bestie che stai cercando."
		: Settings.Lang == "RU"
		? "Порой приходится охотиться не только за тварями, но и за знаниями.\r\n" +
		  "Как самые опасные создания таятся в ночи, так самые важные знания сокрыты во тьме.\r\n" +
		  " \r\n" +
		  "Отсутствие света привлечет тварей, которых ты так ищешь."
		: Settings.Lang == "DE"
		? "Manchmal muss man nach Wissen jagen, nicht nur nach Bestien.\r\n" +
		  "Und da die gefährlichsten Angreifer in der Nacht jagen, findet man auch das wertvollste Wissen in der Nacht.\r\n" +
		  "\r\n" +
		  "Die Abwesenheit des Lichts wrid dir die Bestien aufzeigen, nach denen zu suchst."
		: Settings.Lang == "SP"
		? "A veces hay que cazar\r\n" +
		  "conocimientos, no solo bestias.\r\n" +
		  "Y ya que los depredadores más peligrosos se supone que cazan de noche, " +
		  "el conocimiento más valioso ha de cazarse en la oscuridad.\r\n" +
		  "\r\n" +
		  "La ausencia de luz atraerá a las bestias que estás buscando."
		: Settings.Lang == "FR"
		? "Il convient parfois de partir à la chasse aux connaissances et non aux seules bêtes. \r\n" +
		  "Les prédateurs les plus dangereux chassant de nuit, les connaissances les plus précieuses doivent être chassées dans l’obscurité. \r\n" +
		  "\r\n" +
		  "L’absence de lumière attirera les bêtes que vous cherchez."
		: Settings.Lang == "PT"
		? "Algumas vezes você precisa caçar conhecimento, não apenas feras. \r\n" +
		  "E como os predadores mais perigosos caçam à noite, o conhecimento mais valioso é caçado no escuro.\r\n" +
		  "\r\n" +
		  "A ausência da luz atrairá as feras que você procura.\r\n"
		: string.Empty;

	/// <summary>
	/// The ENG, RU, DE and FR entries put four tab characters ("\t\t\t\t") on their own line after
	/// the heading. That second line is therefore not empty but holds tabs, while IT, SP and PT use
	/// a truly empty line there. The \t escape only works because these are regular literals; in a
	/// verbatim @"" literal it would stay as a backslash and a t. No translation ends with a
	/// trailing line break, and none uses markup.
	/// </summary>
	public static string DiaryNote1 =>
		Settings.Lang == "ENG"
		? "17.th July 1521. \r\n\t\t\t\t" +
		  "\r\n" +
		  "Ramirez was following the trail...\r\n" +
		  "we haven't drunk for two days now…. \r\n" +
		  "The spring has to be here somewhere near or we are doomed. God save our souls!\r\n" +
		  "We have already lost Pablo and Lois… Ramirez is a madman chasing fairy tales…."
		: Settings.Lang == "IT"
		? "17 Luglio 1521\r\n" +
		  "\r\n" +
		  "Ramirez stava seguendo la traccia individuata…\r\n" +
		  "non beviamo da due giorni ormai…\r\n" +
		  "La fonte dev'essere qui da qualche parte o saremo perduti. Che Dio salvi le nostre anime!\r\n" +
		  "Abbiamo già perso Pablo e Lois… Ramirez è un pazzo che insegue le favole..."
		: Settings.Lang == "RU"
		? "17 июль 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "Рамирес шел по следу...\r\n" +
		  "Мы не пили уже два дня...\r\n" +
		  "Если Источника тут нет, то нам конец. Господи, спаси нас!\r\n" +
		  "Мы уже потеряли Пабло и Лоис...Рамирес — безумец, ведомый сказочками..."
		: Settings.Lang == "DE"
		? "17 Juli 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "Ramirez ist der Spur gefolgt...\r\n" +
		  "Wir haben seit zwei Tagen nichts getrunken...\r\n" +
		  "Der Brunnen muss hier irgendwo sein, oder wir sind verflucht. Gott erbarme sich unserer Seelen!\r\n" +
		  "Wir haben bereits Pablo und Lois verloren... Ramirez ist Verrückter, der nach Märchen sucht..."
		: Settings.Lang == "SP"
		? "17 de julio de 1521\r\n" +
		  "\r\n" +
		  "Ramírez estaba siguiendo el rastro...\r\n" +
		  "llevamos dos días sin beber ni gota...\r\n" +
		  "El manantial tiene que estar aquí cerca o estamos perdidos. ¡Que Dios salve nuestras almas!\r\n" +
		  "Ya hemos perdido a Pablo y a Lois... Ramírez es un loco en busca de fantasías..."
		: Settings.Lang == "FR"
		? "17 juillet 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "Ramirez suivait la piste…\r\n" +
		  "Cela fait maintenant deux jours que nous n’avons plus d’eau…\r\n" +
		  "Si la fontaine n’est pas quelque part près d’ici, nous sommes perdus. Dieu ait pitié de nos âmes !\r\n" +
		  "Nous avons déjà perdu Pablo et Lois… Ramirez est fou de persister à chasser des chimères…"
		: Settings.Lang == "PT"
		? "17 de julho de 1521 \r\n" +
		  "\r\n" +
		  "Ramirez estava seguindo a trilha... \r\n" +
		  "não bebíamos há dois dias…. \r\n" +
		  "A primavera tem de estar próxima ou estaremos condenados. Deus salve nossas almas! \r\n" +
		  "Já perdemos Pablo e Lois… Ramirez é um louco à procura de contos de fadas…."
		: string.Empty;

	/// <summary>
	/// Line counts differ between translations because each language places its own "\r\n" pieces.
	/// ENG has seven lines: the heading, a tab line, then five lines of text. IT has five, because
	/// it omits the blank line after the heading and joins "...sia vicina. " with "Acqua
	/// miracolosa..." into one line. RU adds a separate "\r\n" piece after its first sentence but
	/// still reaches seven lines. DE, SP, FR and PT follow the ENG layout, with a tab line after
	/// the heading.
	/// </summary>
	public static string DiaryNote2 =>
		Settings.Lang == "ENG"
		? "19.th July 1521. \r\n\t\t\t\t" +
		  "\r\n" +
		  "… Ramirez is dying.. \r\n" +
		  "Four days without any water.\r\n" +
		  "He still believes that the fountain is near.\r\n" +
		  "Miraculous water or not I have to find something to drink.\r\n" +
		  "I'm eating small leaves already - thanks to the Lord they are not poisonous."
		: Settings.Lang == "IT"
		? "19 Luglio 1521\r\n" +
		  "… Ramirez sta morendo...\r\n" +
		  "Quattro giorni senz'acqua.\r\n" +
		  "E lui crede ancora che la fontana sia vicina. " +
		  "Acqua miracolosa o no, devo trovare qualcosa da bere.\r\n" +
		  "Mi sto cibando di piccole foglie - che grazie a Dio non sono velenose."
		: Settings.Lang == "RU"
		? "19 июль 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "…Рамирес умирает... " +
		  "\r\n" +
		  "Мы уже четыре дня без воды.\r\n" +
		  "Он до сих пор верит, что фонтан рядом.\r\n" +
		  "Мне нужно что-то выпить, любую воду: простую или волшебную.\r\n" +
		  "Я начал есть листочки — слава Господу, они не ядовитые."
		: Settings.Lang == "DE"
		? "19 Juli 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "... Ramirez stirbt...\r\n" +
		  "Vier Tage ohne Wasser.\r\n" +
		  "Er glaubt immer noch, dass die Quelle in der Nähe ist.\r\n" +
		  "Wunderhaftes Wasser oder nicht, ich muss etwas Trinkbares finden.\r\n" +
		  "Ich esse schon kleine Blätter - dem Lord sei Dank sind sie nicht giftig."
		: Settings.Lang == "SP"
		? "19 de julio de 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "...Ramírez se está muriendo...\r\n" +
		  "Cuatro días sin agua.\r\n" +
		  "Sigue creyendo que la fuente está cerca.\r\n" +
		  "Sea agua milagrosa o no, tengo que encontrar algo de beber.\r\n" +
		  "Me mantengo a base de hojas pequeñas, gracias a Dios que no son venenosas."
		: Settings.Lang == "FR"
		? "19 juillet 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "…Ramirez est en train de mourir…\r\n" +
		  "Quatrième jour sans eau.\r\n" +
		  "Il reste persuadé que nous approchons de la fontaine.\r\n" +
		  "Eau miraculeuse ou pas, il faut que je trouve quelque chose à boire !\r\n" +
		  "J’ai commencé à manger de petites feuilles… Dieu merci, elles ne sont pas toxiques."
		: Settings.Lang == "PT"
		? "19 de julho de 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "… Ramirez está morrendo.. \r\n" +
		  "Quatro dias sem água alguma.\r\n" +
		  "Ele ainda acredita que a fonte está próxima.\r\n" +
		  "Seja uma água milagrosa ou não, tenho de encontrar algo para beber.\r\n" +
		  "Já estou comendo folhas pequenas - obrigado Senhor por não serem venenosas..."
		: string.Empty;

	/// <summary>
	/// The whole entry sits inside one &lt;size&gt; tag, opened before the heading and closed by
	/// the final &lt;/size&gt;. The offsets are -3 for ENG, RU and PT, -6 for IT, DE and SP, and -8
	/// for FR, so a change to one translation's length may call for changing its own offset, not
	/// the others'. Text added to an entry must go before the final &lt;/size&gt; to share its
	/// size. DE has no blank or tab line after the heading, unlike the other six. ENG, RU, DE, SP
	/// and FR start that heading line with the tag glued directly to it.
	/// </summary>
	public static string DiaryNote3 =>
		Settings.Lang == "ENG"
		? "<size=-3>22.th July 1521 \r\n\t\t\t\t" +
		  "\r\n" +
		  "At last, we’ve found it! The Lord showed me the truth.\r\n" +
		  "It did not make me young but it helped me see the path of the Lord better and better.\r\n" +
		  "It saved Ramirez as well but now that I opened my eyes I can see the truth clearly.\r\n" +
		  "We are robbers, killers, demons.\r\n" +
		  "I have become the Guardian. \r\n" +
		  "Ramirez was not strong enough to withstand reality - I had to help him.. \r\n" +
		  "The Fountain of Truth shows what lies within the prison of your body. No more, no less.\r\n" +
		  "Now I'm at peace. .. it shows one more thing. it shows beyo...</size>"
		: Settings.Lang == "IT"
		? "<size=-6>22 Luglio 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "Finalmente, l'abbiamo trovata! Il Signore ci ha mostrato la verità.\r\n" +
		  "Non mi ha fatto ringiovanire ma mi ha aiutato a vedere il sentiero del Signore in modo ancora più nitido.\r\n" +
		  "Ha anche salvato Ramirez, ma adesso che ho aperto gli occhi riesco a vedere chiaramente la verità.\r\n" +
		  "Siamo ladri, assassini, demoni.\r\n" +
		  "Sono diventato il Guardiano.\r\n" +
		  "Ramirez non è stato abbastanza forte da riuscire a fronteggiare la realtà - ho dovuto aiutarlo...\r\n" +
		  "La Fontana della Verità mostra cosa si trova nella prigione del tuo corpo. Niente di più, niente di meno. \r\n" +
		  "Ora sono in pace... e mostra anche un'altra cosa. Mostra oltr... il foglio è strappato... non riesco a leggere oltre.</size>"
		: Settings.Lang == "RU"
		? "<size=-3>22 июль 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "Наконец - то мы его нашли!Господь указал мне на праведный путь.\r\n" +
		  "Фонтан не сделал меня моложе, но открыл глаза на деяния Господа нашего.\r\n" +
		  "Рамирес тоже спасся, но этот фонтан позволил мне ясно узреть правду и просветиться.\r\n" +
		  "Мы — грабители, убийцы, демоны.\r\n" +
		  "Я должен стать Хранителем.\r\n" +
		  "Рамирес был слаб рассудком и не смог смириться с этим — пришлось ему помочь...\r\n" +
		  "Фонтан Правды обнажает всю подноготную, что таится в нас. Ни больше, ни меньше.\r\n" +
		  "Я нашел упокоение.Фонтан показал мне кое-что еще.Что - то за предел…</size>"
		: Settings.Lang == "DE"
		? "<size=-6>22 22.Juli 1521\r\n" +
		  "Wir haben ihn endlich gefunden! Der Herr hat mir die Wahrheit gezeigt.\r\n" +
		  "Es hat mich nicht jung gemacht, aber es hat mir geholfen, den Weg des Herrn besser zu sehen. \r\n" +
		  "Ramirez hat es auch gerettet, aber jetzt, wo mir die Augen geöffnet sind, kann ich die Wahrheit klar vor mir sehen. \r\n" +
		  "Wir sind Räuber, Mörder, Dämonen.\r\n" +
		  "Ich bin ein Wächter geworden.\r\n" +
		  "Ramirez war nicht stark genug, der Wahrheit zu wiederstehen - ich musste ihm helfen...\r\n" +
		  "Der Quell der Wahrheit zeigt was im Gefängnis deines Körpers lauert. Nicht mehr, nicht weniger.\r\n" +
		  "Nun habe ich meinen Frieden gefunden...es zeigt mir eine weitere Sache. \r\n" +
		  "Es zeigt jenseits... das Papier ist zerrissen... ich kann die Zeilen nicht lesen.</size>"
		: Settings.Lang == "SP"
		? "<size=-6>22 de Julio De 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "¡Al fin, la hemos encontrado! El Señor me desveló la verdad.\r\n" +
		  "No me devolvió la juventud, pero me ayudó a entender mejor el camino del Señor.\r\n" +
		  "También salvó a Ramírez, pero ahora que mis ojos se han abierto puedo ver la verdad con claridad.\r\n" +
		  "Somos ladrones, asesinos, demonios.\r\n" +
		  "Me he convertido en el Guardián.\r\n" +
		  "Ramírez no era lo bastante fuerte como para soportar la realidad, tuve que ayudarle...\r\n" +
		  "La Fuente de la Verdad revela aquello que existe más allá de la prisión del cuerpo. Nada más y nada menos.\r\n" +
		  "Ahora estoy en paz... Revela algo más, revela que más allá...</size>"
		: Settings.Lang == "FR"
		? "<size=-8>22 juillet 1521\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "Nous l’avons enfin trouvée ! Le Seigneur m’a révélé la vérité.\r\n" +
		  "Elle ne m’a pas rendu ma jeunesse, mais elle m’a permis de discerner les voies du Seigneur avec une grande clarté.\r\n" +
		  "Elle a aussi sauvé Ramirez mais maintenant qu’elle a ouvert mes yeux, je vois la vérité de manière on ne peut plus nette.\r\n" +
		  "Nous sommes des voleurs, des assassins, des démons. \r\n" +
		  "Je suis devenu le Gardien.Ramirez n’était pas assez fort pour accepter la réalité. Il a fallu que je l’y aide… \r\n" +
		  "La fontaine de vérité révèle ce qui se cache à l’intérieur de la prison de l’enveloppe charnelle de celui qui y boit. Ni plus ni moins.\r\n" +
		  "Je suis désormais en paix… La fontaine révèle quelque chose d’autre. Elle révèle ce qui se trouve au-delà de…</size>"
		: Settings.Lang == "PT"
		? "<size=-3>22 de julho de 1521.\r\n" +
		  "\t\t\t\t" +
		  "\r\n" +
		  "Finalmente a encontrámos! O Senhor me mostrou a verdade. \r\n" +
		  "Ela não me fez mais novo, porém me ajudou a ver o caminho do Senhor de forma muito mais nítida. \r\n" +
		  "Também salvou o Ramirez, porém, agora que abri meus olhos, consigo ver a verdade claramente. \r\n" +
		  "Somos ladrões, assassinos, demônios. Eu me tornei um Guardião. Ramirez não era forte o suficiente para suportar a realidade \r\n" +
		  "- Tive de ajudá-lo.. A Fonte da Verdade mostra o que está dentro da prisão do seu corpo. Nem mais, nem menos. \r\n" +
		  "Agora estou em paz. .. ela mostra mais uma coisa. Ela mostra alé…. o papel esta rasgado... Não posso ler as linhas.</size>"
		: string.Empty;

	/// <summary>
	/// Plain letter with no markup and no trailing line break; the signature is the last line,
	/// preceded by one empty line. The code inserts no breaks inside the long middle paragraph of
	/// ENG, so any wrapping there depends on how the text is laid out. RU and SP begin a piece with
	/// a space right after a "\r\n", so those lines start with a space. PT packs its first break
	/// and a space-only line into one piece, "\r\n \r\n", and the line before its signature also
	/// holds a single space.
	/// </summary>
	public static string IntroLetter =>
		Settings.Lang == "ENG"
		? "Padre Alexander,\r\n" +
		  "\r\n" +
		  "We are in need of your intervention immediately.\r\n" +
		  "Cardinal Benedictus has been missing for a week now. I know that you are not on the best terms with your old mentor. Still, you have to find him and retrieve him. He was on a critical mission for the Church. You and your specific set of skills are the only one capable of finding him.\r\n" +
		  "His last known location was near the Mississippi Delta.\r\n" +
		  "\r\n" +
		  "Father Luca"
		: Settings.Lang == "IT"
		? "Padre Alexander,\r\n" +
		  "\r\n" +
		  "abbiamo urgentemente bisogno del suo intervento. \r\n" +
		  "Il Cardinale Benedictus è sparito ormai da settimane. So che non sei in buoni rapporti col tuo vecchio mentore, ma devi comunque trovarlo e riportarlo qui. \r\n" +
		  "Stava compiendo una missione molto importante per la chiesa.\r\n" +
		  "La sua ultima posizione conosciuta è nei pressi del delta del Mississippi.\r\n" +
		  "\r\n" +
		  "Padre Luca"
		: Settings.Lang == "RU"
		? "Отец Александр,\r\n" +
		  "\r\n" +
		  "Нам срочно нужна ваша помощь в расследовании.\r\n" +
		  "Кардинал Бенедикт пропал несколько недель назад. Мы в курсе, что вы не в ладах с вашим старым наставником, но нам нужно, чтобы вы нашли его любой ценой.\r\n" +
		  " Он выполнял крайне важную для Церкви миссию. Ваша задача: найти и привезти его обратно.\r\n" +
		  "В последний раз его видели у дельты реки Миссисипи.\r\n" +
		  "\r\n" +
		  "Отец Лука"
		: Settings.Lang == "DE"
		? "Padre Alexander,\r\n" +
		  "\r\n" +
		  "Wir brauchen dringend deine Unterstützung.\r\n" +
		  "Kardinal Benedictus wird nun seit einer Woche vermisst. Ich weiß, du bist dir mit deinem alten Mentor nicht einig, aber du muss ihn finden und zurückholen. \r\n" +
		  "Er war für die Kirche auf einer kritischen Mission. \r\n" +
		  "Sein letzter bekannter Aufenthaltsort war in der Nähe des Mississippi Delta.\r\n" +
		  "\r\n" +
		  "Vater Luca"
		: Settings.Lang == "SP"
		? "Padre Alexander,\r\n" +
		  "\r\n" +
		  "Necesitamos de su inmediata intervención.\r\n" +
		  "El Cardenal Benedictus lleva desaparecido una semana. Sé que no tiene usted una buena relación con su antiguo mentor, pero debe encontrarlo y rescatarlo.\r\n" +
		  " Estaba llevando a cabo una misión crucial para la Iglesia. Su tarea es encontrarlo y rescatarlo.\r\n" +
		  "Su última ubicación conocida es las cercanías del delta del Mississippi.\r\n" +
		  "\r\n" +
		  "Padre Luca"
		: Settings.Lang == "FR"
		? "Padre Alexander,\r\n" +
		  "\r\n" +
		  "Nous sollicitons votre intervention de manière immédiate.\r\n" +
		  "Le cardinal Benedictus a disparu depuis maintenant plus d’une semaine. Je sais que vous n’êtes pas en meilleurs termes avec votre ancien mentor,\r\n" +
		  "mais vous devez absolument le retrouver et assurer son retour parmi nous. Il menait une mission de première importance pour l’Ordre.\r\n" +
		  "D’après nos informations, il aurait été vu pour la dernière fois dans les environs du delta du Mississippi.\r\n" +
		  "\r\n" +
		  "Père Luca"
		: Settings.Lang == "PT"
		? "Padre Alexander,\r\n \r\n" +
		  "Estamos precisando da sua intervenção imediatamente.\r\n" +
		  "O Cardeal Benedictus já desapareceu há uma semana. Sei que você não tem a melhor relação com o seu antigo mentor, mas você tem de ir atrás dele e trazê-lo de volta.\r\n" +
		  "Ele estava cumprindo uma missão vital para a igreja. Sua última localização conhecida foi próxima ao Delta do Mississippi. \r\n" +
		  " \r\n" +
		  "Padre Luca"
		: string.Empty;

	/// <summary>
	/// ENG, IT, RU, DE, FR and PT break after the first sentence. SP joins its first three pieces
	/// with no "\r\n", so its opening runs as a single line up to "...en la lucha...". Several
	/// translations end a line with a space before "\r\n", and that space stays in the string. One
	/// empty line separates the signature from the body, except in PT, where that line holds a
	/// single space ("\r\n \r\n"). Punctuation such as "???" and "…" is literal text.
	/// </summary>
	public static string NotesFromBeyond =>
		Settings.Lang == "ENG"
		? "Mere mortals can’t leave reality behind, but we who are beyond can break our bonds. \r\n" +
		  "However breaking our bounds has its own price… I guess… the price… the price. I can not remember the price. " +
		  "Probably it is not worth it..,. still... I have to find another way. I could take mortals for the fight… \r\n" +
		  "The fight… \r\n" +
		  "Is there a fight at all???\r\n" +
		  "\r\n" +
		  "-Rodrigez"
		: Settings.Lang == "IT"
		? "Molti mortali non riescono a lasciarsi la verità alle spalle, ma noi che siamo oltre possiamo spezzare i nostri legami.\r\n" +
		  "Anche se fare una cosa del genere ha il suo prezzo… temo… il prezzo… il prezzo. Non ricordo più qual è il prezzo. " +
		  "Probabilmente non ne vale la pena... eppure... devo trovare un altro modo. Potrei usare dei mortali per la battaglia...\r\n" +
		  "La battaglia...\r\n" +
		  "C'è davvero una battaglia??? \r\n" +
		  "\r\n" +
		  "- Rodriguez"
		: Settings.Lang == "RU"
		? "Простые смертные не могут покинуть этот мир, но мы способны преступить за грани возможного.\r\n" +
		  "Но, чтобы преступить за грани возможного, нужно заплатить сполна… Наверное… заплатить… сполна. " +
		  "Не помню цены. Возможно, оно того не стоит... и все же... нужно найти другой путь. Я могу повести смертных на битву… \r\n" +
		  "Битва… \r\n" +
		  "Существует ли вообще эта битва?\r\n" +
		  "\r\n" +
		  "- Родригес"
		: Settings.Lang == "DE"
		? "Einfache Sterblichere können die Realität nicht hinter sich lassen, aber wir, die wir im Jenseits sind, können unsere Bande brechen.\r\n" +
		  "Aber unsere Grenzen zu brechen, hat seinen eigenen Preis... Ich glaube... der Preis... der Preis. Ich kann mich nicht an den Preis erinnern. "+
		  "Wahrscheinlich ist es das nicht wert.. trotzdem... Ich muss einen anderen Weg finden. Ich könnte Sterbliche für den Kampf nehmen...\r\n" +
		  "Der Kampf...\r\n" +
		  "Gibt es überhaupt einen Kampf???\r\n" +
		  "\r\n" +
		  "-Rodriguez"
		: Settings.Lang == "SP"
		? "Los simples mortales no pueden dejar atrás la realidad, pero los que estamos más allá podemos romper nuestras ataduras. " +
		  "Sin embargo, romperlas tiene un precio. Supongo que el precio... el precio. No puedo recordar el precio. Probablemente no merezca la pena..., " +
		  "de todas formas, he de encontrar otro modo. Podría alistar mortales en la lucha...\r\n" +
		  "La lucha...\r\n" +
		  "¿¿¿Acaso hay lucha alguna???\r\n" +
		  "\r\n" +
		  "-Rodríguez"
		: Settings.Lang == "FR"
		? "Les simples mortels sont incapables d’abandonner la réalité mais nous, qui leur sommes supérieurs, pouvons briser ces chaînes. \r\n" +
		  "Il y a toutefois un lourd prix à payer pour le faire… J’imagine que… le prix… le prix… Je ne me rappelle pas du prix. Cela n’en vaut probablement pas la peine… " +
		  "et pourtant… Je dois trouver un autre moyen. Je pourrais peut-être envoyer des mortels au combat… \r\n" +
		  "Le combat… \r\n" +
		  "Y’a-t-il vraiment un combat ?\r\n" +
		  "\r\n" +
		  "-Rodriguez"
		: Settings.Lang == "PT"
		? "Os meros mortais não conseguem deixar a realidade para trás, mas nós, que estamos além, podemos quebrar nossos laços. \r\n" +
		  "No entanto, quebrar os nossos laços tem um preço… Eu acredito… o preço… o preço. Não consigo lembrar do preço. Provavelmente não vale a pena... ainda... " +
		  "preciso achar outro caminho. Eu posso levar os mortais para a luta… \r\n" +
		  "A luta… \r\n" +
		  "Existe alguma luta sequer???\r\n \r\n" +
		  "-Rodriguez"
		: string.Empty;

	/// <summary>
	/// Only the RU translation is wrapped in a size tag, &lt;size=-2&gt;, which runs to the closing
	/// &lt;/size&gt; after its signature; the other six use the default size. RU and DE start their
	/// signature line inside the same literal as the break before it ("\r\n-" followed by the
	/// name), while the others use a separate "\r\n" piece first. PT ends its fourth piece with
	/// "\r\n ", so the blank line before the signature holds one space. No translation ends with a
	/// line break.
	/// </summary>
	public static string NotesFromResearch =>
		Settings.Lang == "ENG"
		? "At last. It took an eternity, but I have succeeded. I was able to create a trap for the energy. \r\n" +
		  "A flawless surface.. that was the key.. I need  a key.. \r\n" +
		  "A key for what? It was important I know.. It does not really matter now. " +
		  "Because I have the power to break free. I guess..\r\n" +
		  "\r\n" +
		  "-R .. I can’t remember. What could be my name?"
		: Settings.Lang == "IT"
		? "Finalmente. Ci è voluta un'eternità, ma ce l'ho fatta. Sono stato in grado di creare una trappola per l'energia. \r\n" +
		  "Una superficie perfetta… era la chiave… mi serve una chiave.\r\n" +
		  "Una chiave per cosa? Era importante che lo sapessi. Ma adesso non importa. Perché ho il potere di liberarmi. Credo...\r\n" +
		  "\r\n" +
		  "-R... non ricordo. Quale potrebbe essere il mio nome?"
		: Settings.Lang == "RU"
		? "<size=-2>Наконец-то. Кажется, я потратил на это вечность, но все-таки преуспел. Мне удалось создать ловушку для энергии.\r\n" +
		  "Безупречная поверхность... то был ключ... Мне нужен ключ... \r\n" +
		  "Ключ от чего? Знаю, это было важно... Теперь это не важно. Потому что теперь у меня есть сила, чтобы освободиться от оков. Наверное...\r\n" +
		  "\r\n- Род... Не помню. Как же меня зовут?</size>"
		: Settings.Lang == "DE"
		? "Endlich. Es hat eine Ewigkeit gedauert, aber ich war erfolgreich. Ich konnte die Falle für die Energie bauen.\r\n" +
		  "Eine makellose Oberfläche... das war der Schlüssel... ich brauche einen Schlüssel...\r\n" +
		  "Einen Schlüssel wofür? Es war wichtig, das weiß ich... Es ist jetzt nicht mehr wichtig.\r\n" +
		  "Weil ich die Kraft habe, auszubrechen, schätze ich...\r\n" +
		  "\r\n-R... Ich kann mich nicht erinnern. Was könnte mein Name sein?"
		: Settings.Lang == "SP"
		? "Por fin. Me ha llevado una eternidad, pero lo he conseguido. He logrado crear una trampa para la energía.\r\n" +
		  "Una superficie sin fisuras... Esa era la clave. Necesito una llave.\r\n" +
		  "¿Una llave para qué? Sé que era importante. La verdad es que ya no importa. Porque tengo el poder de liberarme. Creo...\r\n" +
		  "\r\n" +
		  "-R... No lo recuerdo. ¿Cuál sería mi nombre?"
		: Settings.Lang == "FR"
		? "Enfin ! J’ai l’impression que ça m’a pris une éternité, mais j’ai réussi. J’ai trouvé un moyen de capter l’énergie. \r\n" +
		  "Une surface sans défaut… C’était ça, la clé… J’ai besoin d’une clé… \r\n" +
		  "Une clé, oui, mais pour quoi faire ? Je sais que c’était important… Mais ça ne l’est plus maintenant. Parce que j’ai le pouvoir de me libérer. Enfin, je crois…\r\n" +
		  "\r\n" +
		  "-R… Je ne me souviens plus. Comment pouvais-je bien m’appeler ?"
		: Settings.Lang == "PT"
		? "Por fim. Demorou uma eternidade, mas consegui. Consegui criar uma armadilha para a energia. \r\n" +
		  "Uma superfície impecável.. essa foi a chave.. Eu preciso de uma chave.. \r\n" +
		  "Uma chave para quê? Era importante, eu sei.. Isso realmente não importa agora. Por que eu tenho o poder para me libertar. Eu acho..\r\n " +
		  "\r\n" +
		  "-R .. Não consigo lembrar. Qual pode ser o meu nome?"
		: string.Empty;

	/// <summary>
	/// Page 1 of the newspaper, returned by NewspaperMurder(1). The headline word sits in
	/// &lt;size=+10&gt;, closed on the same line, after a run of spaces that is part of the string
	/// and shifts the word along the line. The subtitle that follows has no size tag.
	/// &lt;size=-6&gt; then opens before a line of four spaces and stays in force until the closing
	/// &lt;/size&gt;, so the blank lines and the body share the reduced size. One or two spaces
	/// follow that closing tag in each translation.
	/// </summary>
	public static string NewspaperMurder1 =>
		Settings.Lang == "ENG"
		? "<size=+10>                 MURDER</size>\r\n\r\n" +
		  "The Killer of the Marshes Strikes Again\r\n" +
		  "<size=-6>    \r\n\r\n" +
		  "Authorities have confirmed another man that has gone missing for days in the woods near the McCormick mansion has perished.\r\n\r\n" +
		  "This is the third time in the last year that someone " +
		  "has mysteriously lost their life near the same spot. " +
		  "The local police have set up patrols to monitor the area for any sign of a perpetrator.</size> "
		: Settings.Lang == "IT"
		? "<size=+10>                 OMICIDIO</size>\r\n\r\n" +
		  "L'assassino delle Paludi colpisce Ancora\r\n" +
		  "<size=-6>    \r\n\r\n" +
		  "Le autorità hanno confermato che un altro uomo, scomparso da giorni nei boschi nei pressi della villa dei McCormick, è morto.\r\n\r\n" +
		  "Questo è il terzo caso nell'arco di un anno in cui qualcuno " +
		  "ha misteriosamente perso la vita nei pressi dello stesso posto." +
		  "La polizia locale ha ordinato alle pattuglie di monitorare l'area alla ricerca di qualsiasi segno che possa condurre alla verità.</size>  "
		: Settings.Lang == "RU"
		? "<size=+10>                 УБИЙСТВО</size>\r\n\r\n" +
		  "Маньяк с болот снова в ударе\r\n" +
		  "<size=-6>    \r\n\r\n" +
		  "Власти подтвердили, что еще одного человека, потерявшегося в лесу у особняка Маккормиков, нашли мертвым.\r\n\r\n" +
		  "В этом году это уже третий необъяснимый случай со смертельным исходом в данной местности. " +
		  "Локальное отделение полиции начало патрулировать местность на предмет обнаружения злоумышленника.</size> "
		: Settings.Lang == "DE"
		? "<size=+10>                 MORD</size>\r\n\r\n" +
		  "Der Sumpfmörder schlägt wieder zu.\r\n" +
		  "<size=-6>    \r\n\r\n" +
		  "Behörden haben die Leiche eines weiteren seit Tagen in der Nähe der Wälder beim McCormick-Anwesen vermissten Mannes bestätigt.\r\n\r\n" +
		  "Das ist das dritte Mal im vergangenen Jahr, dass " +
		  "jemand auf mysteriöse Weise sein Leben am selben Ort verloren hat. " +
		  "Die lokale Polizei setzt Patroullien ein, um die Umgebung nach Anzeichen eines Täters abzusuchen.</size>  "
		: Settings.Lang == "SP"
		? "<size=+10>                 HOMICIDIO</size>\r\n\r\n" +
		  "El asesino de la ciénaga golpea de nuevo\r\n" +
		  "<size=-6>    \r\n\r\n" +
		  "Las autoridades han confirmado que el hombre desaparecido hace días en los bosques cercanos a la mansión McCormick ha muerto.\r\n\r\n" +
		  "Esta es la tercera vez este año que alguien pierde la vida en circunstancias misteriosas cerca del mismo lugar. " +
		  "La policía local ha establecido patrullas en la zona para rastrear al responsable. </size>  "
		: Settings.Lang == "FR"
		? "<size=+10>                 HOMICIDE</size>\r\n\r\n" +
		  "Le Tueur du marais frappe encore !\r\n" +
		  "<size=-6>    \r\n\r\n" +
		  "Les autorités ont confirmé ce matin le décès d’un homme, disparu depuis plusieurs jours dans les bois avoisinants la demeure McCormick.\r\n\r\n" +
		  "C’est la troisième fois cette année qu’une personne trouve la mort au même endroit et dans des circonstances mystérieuses. " +
		  "La police locale a mis en place des patrouilles de surveillance visant à identifier le coupable. </size>  "
		: Settings.Lang == "PT"
		? "<size=+10>                 HOMICÍDIO</size>\r\n\r\n" +
		  "O Assassino dos Marshes Ataca Novamente\r\n" +
		  "<size=-6>    \r\n\r\n" +
		  "As autoridades confirmaram que outro homem desaparecido há dias na floresta, perto da mansão dos McCormick, faleceu.\r\n\r\n" +
		  "Essa é a terceira vez desde o ano passado que alguém misteriosamente perde " +
		  "sua vida no mesmo local. A polícia local montou patrulhas para monitorar a área em busca de qualquer sinal do criminoso.   </size>  "
		: string.Empty;

	/// <summary>
	/// Page 2, returned by NewspaperMurder(2). Each translation opens with "&lt;size=-6&gt; " like
	/// the body of page 1, so both pages use the same offset, and changing one without the other
	/// makes them differ. DE, FR and PT insert a line of four tabs between the two paragraphs, and
	/// DE and FR also begin the second paragraph with four tabs. ENG, IT, RU and SP use an empty
	/// line instead. As on page 1, spaces trail the closing &lt;/size&gt;.
	/// </summary>
	public static string NewspaperMurder2 =>
		Settings.Lang == "ENG"
		? "<size=-6> Town Mayor Carpenter has ordered a private investigation after police efforts at finding the killer have remained fruitless. \r\n\r\n" +
		  "To make matter worse, the wife of the late-Mr. McCormick refuses to leave the mansion and move into town. Not even her relatives " +
		  "can make up her mind to leave the estate. Worried about her well-being, Mrs. McCormick emotional state is fragile a best..</size> "
		: Settings.Lang == "IT"
		? "<size=-6> Il sindaco Carpenter ha ordinato un'indagine personale dopo che gli sforzi fatti dalla polizia per trovare l'assassino si sono rivelati inutili.\r\n\r\n" +
		  "A peggiorare la situazione, la moglie del defunto signor McCormick si rifiuta di lasciare la villa e trasferirsi in città." +
		  "Neanche i parenti più stretti sono riusciti a farle cambiare idea e " +
		  "sono preoccupati per lo stato di salute della signora, che è in uno stato di grande agitazione e fragilità...</size>  "
		: Settings.Lang == "RU"
		? "<size=-6> Мэр города Томас Карпентер приказал начать частное расследование, после того, как все" +
		  " попытки полиции найти убийцу не увенчались успехом. \r\n\r\n" +
		  "Кроме того, жена почившего мистера Маккормика категорически отказывается переезжать в город. Даже " +
		  "родственники не могут заставить ее покинуть особняк. Они обеспокоены " +
		  "крайне нестабильными эмоциональным состоянием миссис Маккормик… </size> "
		: Settings.Lang == "SP"
		? "<size=-6> El alcalde Carpenter ha ordenado una investigación independiente al constatar que los esfuerzos policiales para localizar al asesino no han tenido éxito. \r\n\r\n" +
		  "Para empeorar las cosas, la viuda del señor McCormick se niega a dejar la mansión y mudarse al pueblo. Ni siquiera sus familiares han logrado" +
		  " convencerla para que abandone la propiedad. El estado " +
		  "emocional de la señora McCormick es cuando menos delicado, hay que preocuparse por su bienestar...</size>  "
		: Settings.Lang == "DE"
		? "<size=-6> Bürgermeister Carpenter hat eine private Untersuchung angeordnet, nachdem die Untersuchungen der Polizei fruchtlos verliefen. \r\n" +
		  "\t\t\t\t\r\n" +
		  "\t\t\t\tVerschlimmert wird die Situation dadurch, dass die Gattin des alten McCormick sich weigert, vom Anwesen in die Stadt zu ziehen. Nicht einmal ihre " +
		  "Angehörigen können sie überzeugen, das Anwesen zu verlassen. Besorgt über ihr Wohlbefinden ist der " +
		  "emotionale Zustand von Mrs. McCormick bestenfalls als instabil zu betrachten.    </size>  "
		: Settings.Lang == "FR"
		? "<size=-6> Le maire, M. Carpenter, a quant à lui ordonné que soit menée une enquête privée après que " +
		  "les efforts de la police pour retrouver le meurtrier sont restés vains. \r\n" +
		  "\t\t\t\t\r\n" +
		  "\t\t\t\tComplication supplémentaire, l’épouse de feu M. McCormick refuse de quitter son domicile pour venir s’installer en ville. Inquiets pour sa santé et son " +
		  "équilibre psychologique, ses parents et proches ne parviennent pas à la convaincre de quitter le domaine.  </size>  "
		: Settings.Lang == "PT"
		? "<size=-6> O Prefeito da Cidade de Carpenter ordenou uma investigação privada " +
		  "após os esforços da polícia se mostrarem infrutíferas. \r\n" +
		  "\t\t\t\t\r\n" +
		  "Para piorar a situação, a esposa do falecido " +
		  "Sr. McCormick se recusa a deixar a mansão e se mudar para a cidade. Nem mesmo seus pais conseguiram convencê-la a deixar propriedade. " +
		  "Estou preocupado com o bem-estar dela, o estado emocional da Sra. McCormick é frágil.. </size>  "
		: string.Empty;

	/// <summary>
	/// Size tags differ by translation: none for ENG, DE and SP, &lt;size=-2&gt; for IT and RU, and
	/// &lt;size=-4&gt; for FR and PT, each closed after the signature. In FR and PT a space comes
	/// before the opening tag, so the returned text starts with a space outside the reduced size.
	/// RU inserts "\r\n" followed by a run of spaces, which indents the line after it. DE ends with
	/// a space after the signature. PT has a space-only line after its salutation ("\r\n " then
	/// "\r\n").
	/// </summary>
	public static string DetectiveNotes =>
		Settings.Lang == "ENG"
		? "Mr Harris\r\n\r\n" +
		  "After one month of investigating. I have all the evidence to put this chameleon into jail for good. " +
		  "She looked so innocent.. She hid the WEAPON in the marsh. Her MOTIVES are as clear as the summer sky now. " +
		  "How silly of her putting everything on paper. Today, I’m going to confront her. I will put the evidence right on her table. " +
		  "She will not be able to lie anymore. \r\n" +
		  "I have solved this case thanks to your guidance and insight. " +
		  "When you read this letter, everything will be settled. I cannot find rest before this woman is behind bars.\r\n" +
		  "Detective Jones"
		: Settings.Lang == "IT"
		? "<size=-2>Signor Harris\r\n" +
		  "\r\n" +
		  "Dopo un mese di indagini ho tutte le prove per mettere in prigione una volta per tutte questa camaleonte. " +
		  "Sembrava così innocente… aveva nascosto la sua ARMA nella palude. Il suo MOVENTE ora mi è chiaro come il cielo d'estate. " +
		  "Che stupida che è stata a mettere tutto scritto su carta. Oggi ho intenzione di affrontarla. La metterò di fronte a delle prove schiaccianti. " +
		  "Non potrà più mentire. Ho risolto questo caso grazie al suo supporto e al suo intuito. " +
		  "Quando leggerà questa lettera, tutto sarà già sistemato. Non troverò riposo fin quando non metterò " +
		  "questa donna dietro le sbarre.\r\n" +
		  "Investigatore Jones</size>"
		: Settings.Lang == "RU"
		? "<size=-2>Мистер Харрис,\r\n" +
		  "\r\n" +
		  "Прошел один месяц моего расследования. У меня на руках все доказательства того, что эта двуличная женщина виновна." +
		  "А такая безобидная на вид… Прятала свое ОРУДИЕ на болотах." +
		  "Теперь - то ее мотивы ЯСНЫ, как чистый ручей." +
		  "Как глупо с ее стороны было записывать каждый свой шаг. Сегодня я приду к ней за признанием." +
		  "Разложу все доказательства перед ее лживыми глазами." +
		  "И она больше не сможет соврать. " +
			          "\r\n                     " +
		  "Я раскрыл это дело благодаря вашим подсказкам и полной поддержке. " +
		  "Если вы читаете это письмо, то все уже решено. Я не успокоюсь, пока эта женщина не окажется за решеткой.\r\n" +
		  "Детектив Джонс</size>"
		: Settings.Lang == "DE"
		? "Mr. Harris\r\n" +
		  "\r\n" +
		  "nach einem Monat der Untersuchung habe ich alle Beweise zusammen, um dieses Chameleon hinter Gitter zu bringen. " +
		  "Sie sieht so unschuldig aus... sie hat die WAFFE im Sumpf versteckt. Ihr MOTIV ist jetzt sonnenklar. " +
		  "Wie dumm von ihr, alles aufzuschreiben. Heute werde ich sie konfrontieren. " +
		  "Ich werde die Beweise direkt vor ihr ausbreiten. Sie wird nicht mehr lügen können. Ich konnte den Fall " +
		  "dank Ihrer Leitung und Ihres Einsicht lösen. " +
		  "Wenn Sie diesen Brief lesen, wird alles erledigt sein. Ich kann nicht ruhen, bevor diese Frau hinter Gittern ist.\r\n" +
		  "Detective Jones "
		: Settings.Lang == "SP"
		? "Señor Harris,\r\n" +
		  "\r\n" +
		  "Después de un mes de investigaciones, tengo las pruebas suficientes para encerrar para siempre a semejante camaleón. " +
		  "Parecía tan inocente... Escondió el ARMA en la ciénaga. Su MÓVIL está ahora tan claro como el cielo de verano. " +
		  "Que tonta ha sido de escribirlo todo. Hoy voy a enfrentarme a ella. Pienso poner todas las pruebas sobre la mesa. " +
		  "No podrá seguir mintiendo.\r\n" +
		  "He resuelto el caso gracias a su guía y perspicacia. Cuando lea esta carta, todo estará solucionado. " +
		  "No puedo descansar hasta que esta mujer esté entre rejas.\r\n" +
		  "Detective Jones"
		: Settings.Lang == "FR"
		? " <size=-4>M. Harris,\r\n" +
		  "\r\n" +
		  "Après un mois d’enquête, j’ai enfin réuni suffisamment de preuves pour mettre ce caméléon derrière les barreaux. " +
		  "Et dire qu’elle avait l’air si innocent… Elle avait caché l’ARME dans le marais. Ses MOBILES sont désormais aussi clairs qu’un ciel d’été. " +
		  "Quelle erreur de sa part d’avoir tout consigné sur papier. " +
		  "C’est décidé, je vais révéler la vérité aujourd’hui. " +
		  "Je vais lui mettre les preuves directement sous le nez. Elle ne pourra plus mentir, après ça.\r\n" +
		  "C’est grâce à vos conseils et votre perspicacité que j’ai réussi à résoudre cette affaire. " +
		  "Quand vous lirez cette lettre, tout sera terminé. " +
		  "Je n’aurai de repos qu’une fois que cette diablesse sera en prison.\r\n" +
		  "Inspecteur Jones</size>"
		: Settings.Lang == "PT"
		? " <size=-4>Sr Harris\r\n " +
		  "\r\n" +
		  "Após um mês investigando. Tenho todas as evidências para colocar essa pessoa dissimulada na cadeia para todo o sempre. " +
		  "Ela parecia tão inocente.. Ela escondeu a ARMA no pântano. " +
		  "Seus MOTIVOS agora são tão claros como o céu de verão. Que ingênua ela foi ao colocar tudo no papel. " +
		  "Hoje vou confrontá-la. Vou colocar as provas na mesa. Ela não poderá mentir novamente. " +
		  "\r\n" +
		  "Eu resolvi esse caso graças à sua orientação e visão. Quando você ler esta carta, tudo estará resolvido. " +
		  "Não consigo descansar enquanto essa mulher não estiver atrás das grades.\r\n" +
		  "\r\n" +
		  "Detetive Jones</size>"
		: string.Empty;

	/// <summary>
	/// Each translation holds five dated entries inside an outer size tag, -16, or -17 for FR and
	/// PT, that stays open until the final &lt;/size&gt;. Trace the start,
	/// "&lt;size=-16&gt;&lt;size=-15&gt;heading&lt;/size&gt;\r\n": the heading is under both tags,
	/// the first &lt;/size&gt; closes only the inner -15, and the body then runs under -16. Each
	/// later heading opens and closes its own &lt;size=-15&gt;, so headings and bodies alternate
	/// between the two levels. A new entry needs the same inner pair, and the outer closing tag
	/// must stay last.
	/// </summary>
	public static string DetectiveLostDiary =>
		Settings.Lang == "ENG"
		? "<size=-16><size=-15>1881 15  October</size>\r\n" +
		  "My Loved Husband!\r\n" +
		  "I’m just back from your funeral. I laugh at them. They think I’m crazy…" +
		  "They don’t know that you will come back to me again. Like last time. " +
		  "I will keep everything ready for you. I just cannot wait to kiss you again.\r\n" +
		  "<size=-15>1881 17  November</size>\r\n" +
		  "My Loving Husband!\r\n" +
		  "The hours of waiting are getting too much to bare. I’m still here alone. Waiting for your return. " +
		  "I know that you are coming back stronger … Your power will break its limits… " +
		  "I cannot write more of that. I know that you may have to punish me for these lines, but I must speak to you.\r\n" +
		  "<size=-15>Jan 15 1882</size>\r\n" +
		  "My Loving Husband!\r\n" +
		  "Campers were stepping on our holy ground. But I took care of everything. You will be so proud of your loving wife. " +
		  "\r\n<size=-15>May 12 1882.</size>\r\n" +
		  "My Loving husband!\r\n" +
		  "I have put down another pest with the shotgun. How did he dare to touch our house. Just take your time. Everything is alright my dear!\r\n" +
		  "<size=-15>July 27 1882.</size>\r\n" +
		  "My Loved Husband!\r\n" +
		  "Woodcutters came today to spoil our land. I defended the legacy we have so that they could not find out about your secrets. " +
		  "I made them vanquish. How good am I? I know..\r\n" +
		  "</size>"
		: Settings.Lang == "IT"
		? "<size=-16><size=-15>1881 15  October</size>\r\n" +
		  "Mio amato marito!\r\n" +
		  "Sono appena tornata dal tuo funerale. Rido di loro. Credono che io sia pazza… non sanno che tu tornerai di nuovo " +
		  "da me. Come l'ultima volta. Terrò tutto pronto per te. Non vedo l'ora di poterti baciare ancora. " +
		  "\r\n<size=-15>1881 17  November</size>\r\n" +
		  "Mio amato marito!\r\n" +
		  "Le ore di attesa stanno diventando troppo pesanti da sostenere. Sono ancora qui da sola. Ad attendere il tuo ritorno. " +
		  "So che tornerai più forte di prima... il tuo potere spezzerà ogni limite. Ma non posso aggiungere altro. " +
		  "So che potresti punirmi per aver scritto queste righe, ma devo parlarti.\r\n" +
		  "<size=-15>Jan 15 1882</size>\r\n" +
		  "Mio amato marito!\r\n" +
		  "Dei campeggiatori hanno messo piede sul nostro sacro terreno. Ma mi sono occupata di tutto. " +
		  "Sarai molto fiero della tua amata moglie.  " +
		  "\r\n<size=-15>May 12 1882.</size>\r\n" +
		  "Mio amato marito!\r\n" +
		  "Ho dovuto sopprimere l'ennesimo parassita con il fucile. Come ha osato toccare la nostra casa. " +
		  "Prenditi pure il tuo tempo. È tutto a posto, mio caro!\r\n" +
		  "<size=-15>July 27 1882.</size>\r\n" +
		  "Mio amato marito!\r\n" +
		  "Oggi sono venuti i taglialegna a insozzare la nostra terra. Ho difeso la nostra eredità in modo che non potessero scoprire i tuoi segreti. " +
		  "Li ho sgominati. Quanto sono brava? Lo so..\r\n" +
		  "</size>"
		: Settings.Lang == "RU"
		? "<size=-16><size=-15>15 октября 1881 года </size>\r\n" +
		  "Любимый муж!\r\n" +
		  "Вернулась с твоих похорон. Я смеялась на них. Все подумали, что я сошла с ума… " +
		  "Они не знают, что скоро ты вернешься ко мне. Как и в прошлый раз. " +
		  "Я все для тебя подготовлю. Просто не могу дождаться, когда снова тебя поцелую...\r\n" +
		  "<size=-15>17 ноября 1881 года</size>\r\n" +
		  "Любимый муж!\r\n" +
		  "Как же мучительно тебя ждать. Я одна.  " +
		  "Жду твоего возвращения. Знаю, что ты вернешься сильнее, чем прежде… Твоя мощь будет велика… " +
		  "Не могу больше писать об этом. Знаю, что ты можешь покарать меня за эти строки, но мне же нужно хоть как-то общаться с тобой.\r\n" +
		  "<size=-15>15 января 1882 года</size>\r\n" +
		  "Любимый муж!\r\n" +
		  "Туристы осквернили наши святые земли. Но я о них позаботилась. Ты будешь гордиться своей любящей женушкой.\r\n" +
		  "<size=-15>12 мая 1882 года</size>\r\n" +
		  "Любимый муж!\r\n" +
		  "Пришлось застрелить еще одного гаденыша из дробовика. Да как он посмел прикасаться к нашему дому! Не торопись. Все хорошо, милый!\r\n" +
		  "<size=-15>27 июля 1882 года</size>\r\n" +
		  "Любимый муж!\r\n" +
		  "Сегодня к нам на земли пришли дровосеки. Я защитила наше наследие, и они не прознали о наших тайнах. Их больше нет. " +
		  "Я молодец? Я знаю…\r\n" +
		  "</size>"
		: Settings.Lang == "DE"
		? "<size=-16><size=-15>15. Oktober 1881</size>\r\n" +
		  "Mein geliebter Ehemann!\r\n" +
		  "Ich bin gerade von deiner Beerdigung zurück. Ich lache sie aus. Sie denken, ich sei verrückt... Sie wissen nicht, " +
		  "dass du wieder zu mir zurückkehren wirst. Wie letztes Mal. " +
		  "Ich werde alles für dich vorbereiten. Ich kann es nicht erwarten, dich wieder zu küssen.\r\n" +
		  "<size=-15>17. November 1881</size>\r\n" +
		  "Mein geliebter Ehemann!\r\n" +
		  "Die Stunden des Wartens sind kaum noch zu ertragen. Ich bin immer noch allein hier. Warte auf deine Rückkehr. " +
		  "Ich weiß, dass du stärker wiederkommst... Deine Kraft wird ihre Grenzen sprengen... Ich kann nicht weiter darüber schreiben. " +
		  "Ich weiß, dass du mich für diese Zeilen bestrafen musst, aber ich muss mit dir sprechen. " +
		  "\r\n<size=-15>15. Januar 1882</size>\r\n" +
		  "Mein geliebter Ehemann!\r\n" +
		  "Camper sind über deinen heiligen Grund gelaufen. Aber ich habe mich um alles gekümmert. Du wirst so stolz auf deine geliebte Gattin sein.\r\n" +
		  "<size=-15>12. Mai 1882</size>\r\n" +
		  "Mein geliebter Ehemann!\r\n" +
		  "Ich musste eine weitere Pest mit der Flinte erledigen. Wie konnte er es wagen, unser Haus zu berühren. Lass dir nur Zeit. " +
		  "Alles ist in Ordnung, mein Lieber!\r\n" +
		  "<size=-15>27. Juli 1882</size>\r\n" +
		  "Mein geliebter Ehemann!\r\n" +
		  "Heute kamen Holzfäller, um unser Land zu besudeln. Ich habe unser Vermächtnis verteidigt, sodass sie nichts über dein Geheimnis herausfinden können. " +
		  "Ich habe sie besiegt. Bin ich nicht gut? Ich weiß.\r\n" +
		  "</size>"
		: Settings.Lang == "SP"
		? "<size=-16><size=-15>15 de octubre de 1881</size>\r\n" +
		  "¡Mi amado esposo!\r\n" +
		  "Acabo de volver de tu funeral. Me río de ellos. Piensan que estoy loca... " +
		  "No saben que volveras a mí. Como la última vez. Te lo dejaré todo preparado. Ardo en deseos de volver a besarte.\r\n" +
		  "<size=-15>17 de noviembre de 1881</size>\r\n" +
		  "¡Mi amado esposo!\r\n" +
		  "Las horas de espera se vuelven insoportables. Sigo aquí sola. Esperando tu regreso. " +
		  "Sé que vas a volver, más fuerte... Tu poder no conoce límites... No puedo escribir más, " +
		  "sé que me castigarás por estas líneas, pero tengo que hablar contigo.\r\n" +
		  "<size=-15>15 de enero de 1882</size>\r\n" +
		  "¡Mi amado esposo!\r\n" +
		  "Unos campistas pusieron pie en nuestro suelo sagrado. Pero me he ocupado de todo. " +
		  "Estarás muy orgulloso de tu amada esposa.\r\n" +
		  "<size=-15>12 de mayo de 1882</size>\r\n" +
		  "¡Mi amado esposo!\r\n" +
		  "He acabado con otro con la escopeta. Cómo se atrevió a tocar nuestra casa. " +
		  "Tómate tu tiempo. ¡Todo va bien, cariño!\r\n" +
		  "<size=-15>27 de julio de 1882</size>\r\n" +
		  "¡Mi amado esposo!\r\n" +
		  "Hoy han venido unos leñadores a estropear nuestras tierras. " +
		  "He protegido nuestro patrimonio, para que no averiguaran tus secretos. Los he vencido. ¿Soy buena, eh? Lo sé...\r\n" +
		  "</size>"
		: Settings.Lang == "FR"
		? "<size=-17><size=-15>15 octobre 1881</size>\r\n" +
		  "Mon époux bien-aimé !\r\n" +
		  "Je viens tout juste de rentrer de votre enterrement. Je leur ai ri au nez. Ils me croient folle… " +
		  "Ils ne savent pas que vous me reviendrez, comme la dernière fois. " +
		  "Je m’assurerai que tout soit prêt pour votre retour. J’ai tellement hâte de pouvoir vous embrasser à nouveau !\r\n" +
		  "<size=-15>17 novembre 1881</size>\r\n" +
		  "Mon époux bien-aimé !\r\n" +
		  "Toutes ces heures passées à attendre votre retour deviennent insupportables. Je suis toujours seule, désespérément seule. " +
		  "Je sais que vous reviendrez plus fort… Votre pouvoir dépassera ses limites, une fois de plus… " +
		  "Je ne peux en écrire davantage. Je sais que vous devrez peut-être me punir pour avoir écrit ces lignes, mais je dois vous parler.\r\n" +
		  "<size=-15>15 janvier 1882</size>\r\n" +
		  "Mon époux bien-aimé !\r\n" +
		  "Des campeurs ont osé s’installer sur les terres de notre sanctuaire, mais je me suis occupée de tout. " +
		  "Vous serez fier de votre fidèle épouse. \r\n" +
		  "<size=-15>12 mai 1882</size>\r\n" +
		  "Mon époux bien-aimé !\r\n" +
		  "Aujourd’hui, j’ai dû abattre un autre intrus au fusil. Comment a-t-il pu oser toucher notre demeure ! " +
		  "Surtout, prenez votre temps. Tout est sous contrôle !\r\n" +
		  "<size=-15>27 juillet 1882</size>\r\n" +
		  "Mon époux bien-aimé !\r\n" +
		  "Des bûcherons sont entrés sur nos terres aujourd’hui, prêts à dévaster ces dernières. " +
		  "J’ai du défendre notre domaine afin d’éviter qu’ils ne découvrent vos secrets. " +
		  "Je les ai vaincus. Êtes-vous fier de moi ? Je l’espère…\r\n" +
		  "</size>"
		: Settings.Lang == "PT"
		? "<size=-17><size=-15>15 de outubro de 1881</size>\r\n" +
		  "Meu Querido Marido!\r\n" +
		  "Acabei de voltar do seu funeral. Eu ri deles. Eles acham que sou louca…Eles não sabem que você vai voltar para mim. " +
		  "Como da última vez. Vou deixar tudo pronto para você. Eu mal posso esperar por beijar você novamente.\r\n" +
		  "<size=-15>17 de novembro de 1881</size>\r\n" +
		  "Meu Querida Marido!\r\n" +
		  "As horas de espera estão ficando insuportáveis. Continuo aqui sozinha. Esperando seu regresso. " +
		  "Eu sei que você voltará mais forte… Seu poder vai passar dos limites… Eu não posso escrever mais sobre isso. " +
		  "Eu sei que você poderá me punir por essas linhas, mas eu precisava de falar com você.\r\n" +
		  "<size=-15>15 de janeiro de 1882</size>\r\n" +
		  "Meu Querido Marido!\r\n" +
		  "Houve campistas pisando no nosso solo sagrado. Mas cuidei de tudo. Você ficará tão orgulhoso de sua amada esposa. \r\n" +
		  "<size=-15>12 de maio de 1882</size>\r\n" +
		  "Meu Querido Marido!\r\n" +
		  "Derrubei outra praga com a escopeta. Como ele ousou tocar na nossa casa. Leve o tempo que precisar. Tudo está bem, meu querido!\r\n" +
		  "<size=-15>27 de julho de 1882</size>\r\n" +
		  "Meu Querido Marido!\r\n" +
		  "Houve lenhadores que apareceram aqui hoje para estragar as nossas terras. " +
		  "Eu defendi nosso legado para que eles não descobrissem os seus segredos. Fiz com que eles desaparecessem. " +
		  "\r\nSou genial, não é mesmo? Eu sei..</size>"
		: string.Empty;

	/// <summary>
	/// No translation uses markup. The title is the first line and is set off only by "\r\n\r\n";
	/// in PT it is "\r\n " then "\r\n", so the middle line holds a space. RU joins its whole body
	/// into one line after the title and ends with a trailing "\r\n". The other six break once,
	/// before their last sentence. Pieces that end in a space continue on the same line as the next
	/// piece.
	/// </summary>
	public static string NoteBenedictusRitual =>
		Settings.Lang == "ENG"
		? "Ritual of the unbound\r\n\r\n" +
		  "The ancient bones of the daemon can be powerful enough to trap the wrath of gods. The bone has to be pierced through a heart that beats at two different times- the taint’s soul and purity are intertwined. \r\n" +
		  "Through this, you will be able to untie the strongest bounds."
		: Settings.Lang == "IT"
		? "Rituale della liberazione\r\n\r\n" +
		  "Le antiche ossa del demone possono essere abbastanza " +
		  "potenti da intrappolare l'ira degli dei. " +
		  "L'osso va perforato con un cuore che batte a due ritmi " +
		  "differenti - l'anima e la purezza del contaminato sono collegate. \r\n" +
		  "Attraverso questo rituale, potrai spezzare anche il più forze degli incantesimi."
		: Settings.Lang == "RU"
		? "Ритуал освобождения\r\n\r\n" +
		  "Силы древней демонической кости должно хватить, что запечатать гнев " +
		  "богов.Костью нужно поразить сердце, бьющееся в двух ипостасях — порочной и" +
		  " чистой души. Так можно освободиться даже от самых сильных оков скверны.\r\n"
		: Settings.Lang == "DE"
		? "Ritual des Entfesselns\r\n\r\n" +
		  "Die alten Knochen des Dämonen können stark genug sein, um den Zorn der Götter einzufangen." +
		  "Der Knochen muss durch ein Herz gestochen werden, das zu zwei verschiedenen Zeiten schlägt - " +
		  "die Seele und die Reinheit des Verderbens sind miteinander verflochten.\r\n" +
		  "Dadurch können sie die stärksten Verbindungen lösen."
		: Settings.Lang == "SP"
		? "Ritual de liberación\r\n\r\n" +
		  "Los huesos de un demonio antiguo pueden encerrar el poder de atrapar la ira de los dioses. " +
		  "El hueso tiene que estar atravesado en un corazón que haya latido dos veces: el alma y la pureza de la " +
		  "corrupción están entrelazadas. \r\n" +
		  "Así podrás deshacer las más sólidas ataduras."
		: Settings.Lang == "FR"
		? "Rituel de libération\r\n\r\n" +
		  "Les os anciens du démon sont assez puissants pour contenir la colère des dieux." +
		  "Pour cela, l’os doit transpercer un cœur palpitant battant à deux rythmes distincts." +
		  "L’âme et la pureté de l’infecté sont entremêlées.\r\n" +
		  "À travers ce rituel, vous serez en mesure de défaire les liens les plus puissants."
		: Settings.Lang == "PT"
		? "Ritual de libertação\r\n " +
		  "\r\n" +
		  "Os ossos ancestrais do demônio podem ser fortes o suficiente para encurralar a ira dos deuses. " +
		  "O osso tem de ser perfurado através de um coração pulsante em dois momentos diferentes - " +
		  "a alma e a pureza da maldição estão interligadas. \r\n" +
		  "Com isso, você será capaz de desatar os laços mais fortes."
		: string.Empty;

	/// <summary>
	/// Page 1 of the torn diary, returned by TheTornDiary(1); where it ends and page 2 begins
	/// differs by language. ENG, IT and RU keep the question about what is planned and the sentence
	/// about belongings at the end of this page. DE, SP, FR and PT end here with the sentence about
	/// the dogs and carry those two sentences over to the start of TheTornDiary2. An edit that
	/// moves text across this boundary has to change both properties for that language. IT and RU
	/// indent the first body line with five spaces.
	/// </summary>
	public static string TheTornDiary1 =>
		Settings.Lang == "ENG"
		? "26 December\r\n\r\n" +
		  "It is crazy that the McCormick bastard just locked me in here. Who does that arrogant twat think I am? " +
		  "When I get out, I will teach him a lesson. I will not be treated like this. " +
		  "\r\n" +
		  "\r\n" +
		  "27 December\r\n\r\n" +
		  "They have made a complete prison here. I never thought horrors like this could be real. " +
		  "They kill animals, I hear those poor dogs screaming all night. What are these people planning to do with me? " +
		  "I have all my belongings here, but I cannot break out."
		: Settings.Lang == "IT"
		? "26 Dicembre\r\n\r\n" +
		  "     È assurdo che quel bastardo di McCormick mi abbia rinchiuso qui dentro." +
		  "Forse quell'arrogante idiota non ha ben capito chi sia io. Quando sarò fuori, gli darò una bella lezione. " +
		  "Non mi farò trattare in questo modo. " +
		  "\r\n" +
		  "\r\n" +
		  "27 Dicembre\r\n\r\n" +
		  "Hanno creato una vera e propria prigione qui dentro. Non credevo che simili orrori potessero essere reali. " +
		  "Uccidono animali, sento quei poveri cani gridare tutta la notte." +
		  "Cosa vuole fare di me questa gente? Ho tutte le mie cose qui, ma non riesco a scappare."
		: Settings.Lang == "RU"
		? "26 декабря\r\n\r\n" +
		  "     Этот бешенный ублюдок Маккормик запер меня здесь. " +
		  "Да за кого он меня принимает? Я проучу его, как только выберусь отсюда. Я не достоин такого обращения."+
		  "\r\n" +
		  "\r\n" +
		  "27 декабря\r\n\r\n" +
		  "Да у них тут самая настоящая тюрьма. Я и представить не мог, что такие ужасы вообще возможны. "+
		  "Они убивают животных. Я слышу, как стонут бедные собаки по ночам. Что они хотят сделать со мной? " +
		  "Все мои пожитки при мне, но я не могу сбежать."
		: Settings.Lang == "DE"
		? "26.Dezember\r\n\r\n" +
		  "Es ist verrückt, dass mich der Bastard McCormick einfach hier eingeschlossen hat." +
		  "Wer denkt dieses arrogante Arschloch, wer ich bin? Wenn ich hier rauskomme, werde ich im eine Lektion erteilen. Ich lasse mich nicht so behandeln." +
		  "\r\n" +
		  "\r\n" +
		  "27.Dezember\r\n\r\n" +
		  "Die haben hier ein komplettes Gefängnis eingerichtet." +
		  "Ich hätte nie gedacht, dass sein solcher Horror wirklich wahr sein kann." +
		  "Ich kann die ganze Nacht diese armen Hunde schreien hören."
		: Settings.Lang == "SP"
		? "26 de diciembre\r\n\r\n" +
		  "Es una locura que el bastardo de McCormick me haya encerrado aquí. " +
		  "¿Quién se cree ese tarado arrogante que soy? Cuando me libere, le enseñaré una lección. No voy a dejar que me traten así." +
		  "\r\n" +
		  "\r\n" +
		  "27 de diciembre\r\n\r\n" +
		  "Aquí han construído una prisión en toda regla. Nunca pensé que horrores semejantes pudieran ser reales. " +
		  "Matan animales, oigo a los pobres perros gemir durante toda la noche."
		: Settings.Lang == "FR"
		? "26 décembre\r\n\r\n" +
		  "Je n’arrive toujours pas à croire que ce dégénéré de McCormick m’ait enfermé ici… " +
		  "Pour qui ce bâtard arrogant se prend-il ? Quand je sortirai d’ici, je lui montrerai de quel bois je me chauffe. " +
		  "Je ne saurais tolérer un tel manque de respect !" +
		  "\r\n" +
		  "\r\n" +
		  "27 décembre\r\n\r\n" +
		  "Cet endroit est une véritable prison. Je n’aurais jamais pu imaginer que de telles horreurs soient possibles. " +
		  "Ils tuent des animaux… J’entends les hurlements de ces pauvres chiens toutes les nuits." +
		   "\r\n"
		: Settings.Lang == "PT"
		? "26 de dezembro\r\n " +
		  "\r\n" +
		  "O bastardo do McCormick simples me trancou aqui, que loucura. Quem aquele idiota arrogante pensa que eu sou? " +
		  "Quando eu sair, vou dar uma lição para ele. Não serei tratada desse jeito." +
		  "\r\n" +
		  "\r\n" +
		  "27 de dezembro\r\n " +
		  "\r\n" +
		  "Eles construíram uma prisão completa aqui. Nunca pensei que horrores como esse pudessem ser reais. Eles matam animais, " +
		  "escuto aqueles pobres cachorros latindo a noite toda.\r\n"
		: string.Empty;

	/// <summary>
	/// Page 2, returned by TheTornDiary(2). ENG, IT and RU begin directly at their own entry
	/// heading. DE, SP, FR and PT first finish the previous entry, then reach the heading after an
	/// empty line; in PT that line holds four tabs. The pieces for SP and PT sit at a shallower
	/// indentation in the source, which has no effect on the strings. FR is tested before DE here,
	/// which changes nothing in the result because the codes are distinct.
	/// </summary>
	public static string TheTornDiary2 =>
		Settings.Lang == "ENG"
		? "29 December\r\n\r\n" +
		  "I was tortured… they are preparing me for some kind of ritual. I'm afraid. " +
		  "Next time, I will take him down, I have a sharp bone now. That monster will pay. There are so many bones here. \r\n" +
		  "I don't want to drink more goo.."
		: Settings.Lang == "IT"
		? "29 Dicembre\r\n\r\n" +
		  "Sono stato torturato... stanno preparando una sorta di rituale per me. Ho paura. " +
		  "La prossima volta lo ucciderò, ora ho un osso appuntito." +
		  "Quel mostro la pagherà. Qui ci sono così tante ossa.\r\n"+
		  "Non voglio bere altra poltiglia..."
		: Settings.Lang == "RU"
		? "29 декабря\r\n\r\n" +
		  "Меня пытали… Они готовят меня к какому-то ритуалу " +
		  "Мне страшно. Я порешу его в следующий раз — даже кость заточил. Этот монстр за все ответит. " +
		  "Тут так много костей. Я больше не хочу пить жижу…"
		: Settings.Lang == "FR"
		? "Qu’est-ce que ces possédés comptent faire de moi ? " +
		  "Ils m’ont laissé toutes mes affaires, mais je n’ai aucun moyen de sortir d’ici.\r\n" +
		  "\r\n" +
		  "29 décembre\r\n\r\n" +
		  "Ils m’ont torturé… Je crois qu’ils me préparent en vue d’une sorte de rituel. J’ai peur. " +
		  "La prochaine fois, je le tuerai. J’ai trouvé un os aiguisé. " +
		  "Ce monstre doit payer. Il y a tellement d’os ici…\r\n" +
		  "Je ne veux plus qu’ils me forcent à boire cette horrible substance visqueuse…"
		: Settings.Lang == "DE"
		? "Was haben diese Leute mit mir vor? Ich habe alle meine Sachen hier, aber ich kann nicht ausbrechen.\r\n\r\n" +
		  "29. Dezember\r\n\r\n" +
		  "Ich wurde gefoltert... sie bereiten mich auf eine Art Ritual vor. Ich habe Angst. " +
		  "Nächstes Mal werde ich ihn überwältigen, ich habe jetzt einen scharfen Knochen. Dieses Monster wird bezahlen. " +
		  "Hier sind so viele Knochen.\r\n" +
		  "Ich will keine Schmiere mehr trinken..."
		: Settings.Lang == "SP"
		? "¿Qué piensa hacer conmigo esta gente? He conservado todas mis posesiones, pero no soy capaz de fugarme.\r\n\r\n" +
		"29 de diciembre\r\n\r\n" +
		"Me han torturado... Me están preparando para alguna clase de ritual. Tengo miedo. " +
		"La próxima vez pienso acabar con él, ahora tengo un hueso afilado. Ese mosntruo me las pagará. Aquí hay muchos huesos.\r\n" +
		"No quiero beber más mejunjes..."
		: Settings.Lang == "PT"
		? "O que essas pessoas estão planejando fazer comigo? Tenho todas as minhas coisas aqui, mas não consigo escapar.\r\n\t\t\t\t" +
		"\r\n" +
		"29 de dezembro\r\n " +
		"\r\n" +
		"Fui torturada… eles estão me preparando para algum tipo de ritual. Tenho medo. Na próxima vez, irei derrubá-lo," +
		" agora tenho um osso afiado. Aquele monstro vai pagar por isso. Tem tantos ossos aqui. \r\n" +
		"Eu não quero mais beber goo.."
		: string.Empty;

	/// <summary>
	/// TheTornDiary(int page) has cases only for pages 1 and 2, so TheTornDiary(3) returns
	/// string.Empty, not this text. The whole text sits in one size tag whose offset depends on the
	/// language: -10 for ENG, -12 for RU, -14 for IT and -13 for the rest. IT quotes speech with \"
	/// escapes, which a regular literal needs because a bare " would end the string. The other
	/// translations use typographic or single quotes, or none, which need no escape.
	/// </summary>
	public static string TheTornDiarySheets =>
		Settings.Lang == "ENG"
		? "<size=-10>30 December\r\n\r\n" +
		  "That idiot shot me in the leg. He was laughing like a madman. I heard them talking above me while I was in pain. " +
		  "I don't want to die, but my leg is still bleeding. " +
		  "\r\n" +
		  "I saw a dog by his foot and it was just bones.That can't be real. " +
		  "I’m hallucinating already. He made me drink some more black goo...to prepare me… for what?\r\n" +
		  "\r\n" +
		  "He have torn my diary after reading it. These few papers are all that is left. " +
		  "I will kill him... I just want one chance.\r\n" +
		  "\r\n" +
		  "I do not know what time it is. He just came to my cell to look at me. I don't like the look on his face. " +
		  "He said, “I will be his most beautiful beast.” " +
		  "I know those dogs are real now. I can connect the dots. He wants me to be his undead lapdog. " +
		  "God, give me one chance, please. I will rip his face of with my bare hands. I will shred those fancy golden glasses. " +
		  "I will not serve any master I am no dog...</size>"
		: Settings.Lang == "IT"
		? "<size=-14>30 Dicembre\r\n\r\n" +
		  "Quell'idiota mi ha sparato a una gamba. Rideva come un pazzo. " +
		  "Li ho sentiti parlare sopra di me mentre agonizzavo. Non voglio morire, ma la mia gamba continua a sanguinare.\r\n" +
		  "\r\n" +
		  "Ho visto un cane ai suoi piedi ed era tutt'ossa. Non può essere reale. " +
		  "Devono essere iniziate le allucinazioni. Mi ha fatto bere dell'altra poltiglia nera...per prepararmi...a cosa?\r\n" +
		  "\r\n" +
		  "Ha strappato il mio diario dopo averlo letto.Questi pochi fogli sono tutto ciò che ne resta.Lo ucciderò... mi serve solo una possibilità.\r\n" +
		  "\r\n" +
		  "Non so che ore siano.È appena venuto nella mia cella per guardarmi. Non mi piace il suo sguardo. Ha detto, \"Sarò la sua bestia più bella.\" "+
		  "Ora so che i cani sono reali.Riesco a collegare i puntini.Vuole che io sia il suo cagnolino non morto.Dio, dammi una sola possibilità, te ne prego. " +
		  "Gli strapperò la faccia con queste mie stesse mani.Ridurrò in mille pezzi quei suoi occhiali dorati. Non servirò alcun padrone, non sono il cane di nessuno...</size>"
		: Settings.Lang == "RU"
		? "<size=-12>30 декабря\r\n\r\n" +
		  "Этот идиот прострелил мне ногу. Он смеялся словно безумец. " +
		  "Я слышал, как они переговаривались, пока я корчился в агонии. Я не хочу умирать, но моя нога до сих пор кровоточит. \r\n" +
		  "\r\n" +
		  "Я видел его пса — одни кости. Этого не может быть. У меня начались галлюцинации. " +
		  "Он снова заставился меня выпить черную жижу... Он готовит меня… для чего?\r\n" +
		  " \r\n" +
		  "Он прочел мой дневник и порвал его. Осталось только несколько страниц. Я убью его… мне нужен еще один шанс.\r\n" +
		  "\r\n" +
		  "Не знаю, сколько времени прошло. Он только что зашел ко мне в камеру и посмотрел на меня. " +
		  "Мне не понравилось выражение его лица. Он сказал: «Ты будешь моим самым лучшим зверем». Теперь я знаю, что эти костяные псы настоящие. " +
		  "Я все понял. Он хочет, чтобы я стал его бессмертной псиной. Господи, дай мне еще один шанс. Прошу тебя. " +
		  "Я разорву его лицо голыми руками. Сорву эти золотые очки с его наглого лица. Я не буду никому служить, я не цепной пес...</size>"
		: Settings.Lang == "DE"
		? "<size=-13>30. Dezember\r\n\r\n" +
		  "Dieser Idiot hat mir ins Bein geschossen. Er hat gelacht wie ein Verrückter. Ich habe sie eine zeitlang über mich sprechen hören, während ich Schmerzen hatte, aber mein Bein blutet immer noch.\r\n" +
		  "\r\n" +
		  "Ich habe einen Hund bei seinem Fuß gesehen, der war nur Haut und Knochen. Das kann nicht wahr sein, " +
		  "ich halluziniere bereits. Er hat mich wieder schwarze Schmiere trinken lassen, um mich vorzubereiten... auf was?\r\n" +
		  "\r\n" +
		  "Er hat mein Tagebuch nach dem Lesen zerrissen. Diese paar Schnipsel sind alles, was übrig ist. Ich werde ihn töten... ich warte nur auf eine Gelegenheit.\r\n" +
		  "\r\n" +
		  "Ich weiß nicht, wie spät es ist. Er kam gerade in meine Zelle, um nach mir zu sehen. " +
		  "Ich mag den Ausdruck in seinem Gesicht nicht. Er sagte: Du wirst die wunderbarste Bestie sein. " +
		  "Ich weiß jetzt, dass diese Hunde echt sind. Ich kann die Punkte verbinden. " +
		  "Er will, dass ich sein untoter Schoßhund bin. Gott, gib mir eine Gelegenheit, bitte. " +
		  "Ich werde ihm mit bloßen Händen das Gesicht zerreißen. Ich werde diese tolle goldene Brille zerstören. " +
		  "Ich werde keinem Herrn dienen, ich bin kein Hund...</size>"
		: Settings.Lang == "SP"
		? "<size=-13>30 de diciembre\r\n\r\n" +
		  "Ese idiota me ha disparado en la pierna. Se reía como un loco. Los oí hablar mientras me moría de dolor. " +
		  "No quiero morir, pero aún me sangra la pierna.\r\n" +
		  "\r\n" +
		  "He visto a un perro a sus pies, y era todo huesos. No puede ser. Ya estoy alucinando. " +
		  "Me ha hecho beber más mejunje negro... para prepararme... ¿para qué?\r\n" +
		  "\r\n" +
		  "Ha rasgado mi diario después de leerlo. Solo me quedan estas pocas páginas. Le voy a matar... Solo espero mi oportunidad.\r\n" +
		  "\r\n" +
		  "No sé qué hora es. Ha venido a mi celda solo para mirarme. No me gusta cómo me miraba. Dijo que seré su bestia más hermosa. "+
		  "Ahora sé que esos perros son reales. Puedo conectar los puntos. Quiere que sea su perro faldero no-muerto. " +
		  "Dios, dame una oportunidad, por favor. Le arrancaré el rostro con mis propias manos. "+
		  "Destruiré esas gafas doradas suyas. No serviré a ningún amo, no soy un perro...</size>"
		: Settings.Lang == "FR"
		? "<size=-13>30 décembre\r\n\r\n" +
		  "Cet imbécile m’a tiré dans la jambe ! Il riait comme un possédé. Je les ai entendus parler alors que je souffrais le martyre. " +
		  "Je ne veux pas mourir, mais ma jambe saigne toujours… \r\n" +
		  "\r\n" +
		  "Il avait un chien avec lui, enfin… plutôt un squelette de chien, mais… vivant. Ça ne pouvait pas être réel, j’ai dû avoir une hallucination. " +
		  "Il m’a encore forcé à boire de cette horrible substance visqueuse noire… pour me préparer… mais dans quel but ?\r\n" +
		  "\r\n" +
		  "Il a déchiré mon journal après l’avoir lu. Ces quelques pages sont tout ce qu’il en reste. Je le tuerai… J’ai juste besoin d’une occasion.\r\n" +
		  "\r\n" +
		  "Je n’ai aucune idée de l’heure qu’il est, mais il vient juste de me rendre visite dans ma cellule. " +
		  "Je n’aime pas la manière dont il me regarde. Il m’a dit que j’allais être 'sa plus belle bête'. " +
		  "Je sais que ces chiens sont bien réels, maintenant. J’ai fini par comprendre. Il veut que je sois son chien de compagnie mort-vivant. " +
		  "Seigneur, donne-moi une chance, je t’en supplie. Je lui arracherai le visage de mes mains. " +
		  "Je briserai les lunettes dorées qu’il affectionne tant. Je ne servirai aucun maître, je ne suis le chien de personne… </size>"
		: Settings.Lang == "PT"
		? "<size=-13>30 de dezembro\r\n " +
		  "\r\n" +
		  "Aquele idiota atirou na minha perna. Ele ficou rindo como um louco. Eu escutei eles falando por cima de mim enquanto eu sentia dor. " +
		  "Eu não quero morrer, mas minha perna continua sangrando. \r\n " +
		  "\r\n" +
		  "Eu vi um cachorro andando e tinha apenas ossos. Isso não pode ser real. Eu já estou alucinando. " +
		  "Ele me fez beber um pouco mais de uma gosma preta...para me preparar… para o quê?\r\n " +
		  "\r\n" +
		  "Ele rasgou meu diário após o ter lido. Essas folhas foram tudo o que restou. Eu vou matá-lo... Eu só preciso de uma chance.\r\n " +
		  "\r\n" +
		  "Eu não sei que horas são. Ele apareceu na minha cela para me ver. " +
		  "Eu não gosto do olhar dele. Ele disse, “Você será minha fera mais bonita.” Agora eu sei que aqueles cachorros são reais. " +
		  "Eu posso ligar os pontos. Ele quer que eu seja seu cachorrinho morto-vivo. Deus, me dê uma chance, por favor. " +
		  "Eu vou arrancar o rosto dele com minhas próprias mãos. Eu vou destruir esses óculos chiques de ouro. " +
		  "Eu não vou servir nenhum mestre, eu não sou um cachorro... </size>"
		: string.Empty;

	/// <summary>
	/// Here "?" starts a line and ":" ends one, a layout that differs from the other properties.
	/// The conditional operator is right-associative, so a ? b : c ? d : e groups as a ? b : (c ? d
	/// : e), and this chain selects exactly as the others do. The title is enlarged by
	/// &lt;size=+6&gt; and closed before the blank line, and the spaces before it belong to the
	/// string. The page ends with a quoted line in &lt;i&gt;...&lt;/i&gt;; the single quotes inside
	/// need no escaping in a C# string literal. GomboMese(1) returns this page.
	/// </summary>
	public static string GombocMese1 =>
		Settings.Lang == "ENG"
		? "<size=+6>          The Small Dumpling</size>\r\n\r\nOnce upon a time, a poor family lived in the woods they had nothing other in the world than a small pig! When they killed their piggy they ate well in all winter. In spring, there was nothing but the small dumpling in the pantry. \r\n\r\nThe poor woman once told her elder daughter:\r\n\r\n<i>'Go, daughter, to the pantry and get the little dumpling.'</i>" :
Settings.Lang == "IT"
? "<size=+6>           Il Fagottino</size>\r\n\r\nC'era una volta una famiglia povera che viveva nella foresta" +
" e che non possedeva nient'altro che un piccolo maialino! Quando uccisero il loro maiale lo mangiarono per tuttto l'inverno." +
" In primavera, non era rimastro altro che un piccolo fagotto in dispensa.\r\n\r\nLa povera donna un tempo disse allora alla sua" +
" figlia più grande:\r\n\r\n<i>'Vai in dispensa, figlia mia, e prendi il fagottino.'</i>" :
Settings.Lang == "RU"
? "<size=+6>           Сказка о пельмешке</size>\r\n\r\nДавным-давно жила в лесу бедная семья," +
" и ничего у них не было кроме поросеночка! Но наступила зима и им пришлось зарезать беднягу. " +
"Так они питались всю зиму, а когда пришла весна у них остался лишь один пельмешек в кладовой. " +
"\r\n\r\nВот и говорит однажды бедная женщина своей старшей дочери:\r\n\r\n" +
"<i>'«Сходи-ка, доченька, в кладовую, принеси нам пельмешек».'</i>" :
Settings.Lang == "DE"
? "<size=+6>           Der kleine Knödel</size>\r\n\r\nEs war einmal eine arme Famliie, die in den Wäldern lebte. Sei hatte " +
"nichts anderes als ein kleines Schwein! Als sie ihr Schweinchen schlachteten, aßen sie den ganzen Winter gut. Im Frühjahr gab es " +
"nicht mehr als den kleinen Knödel in der Speisekammer.\r\n\r\nDie arme Frau sagte dann zu ihrer älteren Tochter:\r\n\r\n" +
"<i>'Geh in die Speisekammer, Tochter, und hol den kleinen Knödel.'</i>" :
Settings.Lang == "SP"
? "<size=+6>           La pequeña empanadilla</size>\r\n\r\n" +
"Érase una vez una familia pobre que vivía en el bosque. No poseían anda excepto un cerdito." +
" Cuando lo mataron, se alimentaron bien durante todo el invierno. En primavera solo quedaba una pequeña empanadilla en la despensa.\r\n\r\n" +
"La mujer pobre le dijo a su hija mayor:\r\n\r\n" +
"<i>'Ve, hija mía, a la despensa y trae la pequeña empanadilla'.</i>" :
Settings.Lang == "FR"
? "<size=+6>           La petite boulette</size>\r\n\r\n" +
"Il était une fois, une famille de paysans qui vivait dans la forêt. Ils étaient très pauvres et ne possédaient rien d’autre" +
" qu’un petit porcelet. Poussés par la faim, ils décidèrent d’abattre la bête et ils eurent de quoi manger à satiété durant tout l’hiver." +
" Mais lorsque le printemps arriva, il ne restait plus qu’une petite boulette de viande dans le garde-manger…" +
"\r\n\r\nUn jour, la paysanne dit à son aînée :\r\n\r\n<i>'Ma fille, va donc chercher la dernière boulette'.</i>" :
Settings.Lang == "PT"
? "<size=+6>            O Pequeno Bolinho</size>\r\n\r\nEra uma vez uma pobre família que vivia no mato, eles não tinham mais nada" +
" além de um pequeno porco! Quando eles mataram o porco, se alimentaram bem durante todo o inverno. Na primavera, não havia nada além" +
" de um pequeno bolinho na despensa. \r\n \r\nA pobre mulher uma vez disse para sua filha mais velha:\r\n \r\n" +
"<i>'Vá até à despensa, filha, e pegue o bolinho pequeno.'</i>" :
string.Empty;

	/// <summary>
	/// FR and PT wrap the whole page in &lt;size=-2&gt;...&lt;/size&gt;, and the other five use the
	/// default size. Each page of the tale is a separate string, so a tag opened here cannot be
	/// closed by GombocMese3, and every tag must balance within this property; here each &lt;i&gt;
	/// closes inside its own quoted line. ENG and IT end with a space after the final word, and it
	/// stays in the returned text. GomboMese(2) returns this page.
	/// </summary>
	public static string GombocMese2 =>
		Settings.Lang == "ENG"
		? "The girl went, like her mother asked, to take the dumpling, but as soon as she touched it, the dumpling told her:" +
		"\r\n\r\n<i>'What do you want? Do you want to eat me? I'll eat you!'</i>\r\n\r\nAnd with a swift move, it took her!\r\n\r\n" +
		"The poor woman could not think of where her daughter would stay for so long, she just went to get the little dumpling. " +
		"The poor woman then sent her middle girl, to bring that dumpling. " +
		"The next girl went, but just like her sister - the little dumpling - Hammmm! "
		: Settings.Lang == "IT"
		? "La ragazza obbedì alla richiesta della madre ma non appena toccò il fagottino, questi le disse:" +
		"\r\n\r\n<i>'Cosa vuoi? Vuoi forse mangiarmi? Io mangerò te, semmai!'</i>" +
		"\r\n\r\nE con una veloce mossa, la mangiò!\r\n\r\n" +
		"La povera donna non riusciva a capire perché la figlia si stava trattenendo così a lungo: doveva solo andare a " +
		"prendere il fagottino. La poveretta allora mandò la sua seconda figlia a prendere il fagotto. La ragazza obbedì e fu " +
		"divorata, proprio come sua sorella - dal piccolo fagottino - Haaammmm! "
		: Settings.Lang == "RU"
		? "Пошла девочка по просьбе матушки за пельмешком в кладовую, но как только коснулась его, молвил он " +
		"человеческим голосом:\r\n\r\n<i>«Чего тебе надобно, девочка? Хочешь меня съесть? Нет, это я тебя съем!»</i>\r\n\r\n" +
		"Не успела горемычная и глазом моргнуть, как пельмешек ее проглотил.\r\n\r\n" +
		"Бедная женщина не могла понять, куда же могла запропаститься ее дочь — ведь та просто отлучилась в кладовку. " +
		"Послала она за пельмешком среднюю дочь. Только средняя дочь зашла в кладовку, так пельмешек на нее и набросился! А-а-а-ам!"
		: Settings.Lang == "DE"
		? "Das Mädchen ging, wie die Mutter ihr aufgetragen hatte, zum Knödel. Aber sobald sie ihn berührte, sagte der Knödel:" +
		"\r\n\r\n<i>'Was willst du? Willst du mich essen? Ich werde dich essen!'</i>\r\n\r\nUnd mit einer schnellen Bewegung, fraß er sie!" +
		"\r\n\r\nDie arme Frau konnte sich nicht erklären, wo ihre Tochter so lange bleibt, sie sollte ja nur den Knödel holen. Dei arme Frau " +
		"schickte also die mittlere Tochter, um den Knödel zu bringen. Dem nächsten Mädchen ging es aber genau wie ihrer Schwester - Hammm!"
		: Settings.Lang == "SP"
		? "La niña fue, tal como le pidió su madre, a por la empanadilla, pero cuando la tocó la empanadilla le dijo:" +
		"\r\n\r\n<i>'¿Qué es lo que quieres? ¿Comerme? ¡Yo te comeré a ti!'</i>\r\n\r\nY con un movimiento rápido, ¡lo hizo!" +
		"\r\n\r\nLa mujer pobre no tenía ni idea de qué le llevaba tanto tiempo a su hija, solo había ido a por la pequeña empanadilla. " +
		"Envió pues a su hija mediana. Y allí fue la niña, y como a su hermana, la empanadilla se la comió."
		: Settings.Lang == "FR"
		? "<size=-2>La jeune fille obéit et se rendit au garde-manger où se trouvait la boulette, mais à peine l’eut-elle touchée que celle-ci lui dit :" +
		"\r\n\r\n<i>'Que veux-tu ? Me manger ? Eh bien sache que c’est MOI qui vais te manger !'</i>\r\n\r\nEt ni d’une ni deux, elle l’avala ! Miam !" +
		"\r\n\r\nNe comprenant pas ce qui pouvait prendre tant de temps à sa fille pour ramener une simple boulette, la paysanne envoya alors sa" +
		" deuxième fille. Cette dernière s’exécuta, mais comme sa sœur, elle fut prestement avalée par la petite boulette dans un grand 'Miam!'</size>"
		: Settings.Lang == "PT"
		? "<size=-2>A garota foi, como sua mãe havia dito, para pegar o bolinho, mas assim que ela tocou nele, o bolinho falou para ela:" +
		"\r\n \r\n<i>'O que você quer? Você quer me comer? Eu vou comer você!'</i>" +
		"\r\n \r\nE com um movimento rápido pegou ela!" +
		"\r\n \r\nA pobre mulher não conseguia imaginar onde sua filha teria ido para demorar tanto, já que ela tinha simplesmente ido buscar o pequeno bolinho." +
		" Então a pobre mulher enviou sua filha do meio para trazer aquele bolinho. A próxima garota foi, mas como a sua irmã - o pequeno bolinho - Hammmm! '</size>"
		: string.Empty;

	/// <summary>
	/// Laid out like the page before: only FR and PT are wrapped in &lt;size=-2&gt;, and italics
	/// mark the spoken lines, each opened and closed within its quote. None of the seven
	/// translations ends with a line break. Each ends with its final quoted line followed by a
	/// space, and FR and PT close their size tag after that space. GomboMese(3) returns this page.
	/// </summary>
	public static string GombocMese3 =>
		Settings.Lang == "ENG"
		? "The poor woman then got angry. 'Why did the girls not bring the little dumpling back,' she thought.\r\n\r\n" +
		"<i>'Go, my daughter,'</i> she then told the youngest girl, <i>'Tell your aunts to bring the dumpling back or I will turn back their heels.'</i>" +
		"\r\n\r\nThe same happened to the smallest girl as the dumpling made sure they didn't come back, Hammmm!\r\n\r\n" +
		"<i>'This is enough'</i> the poor woman yelled, <i>' I'll bring that dumpling in myself.'</i> "
		: Settings.Lang == "IT"
		? "Allora la povera donna cominciò a innervosirsi. 'Perchè le ragazze non mi hanno portato il fagottino?' pensò.\r\n\r\n" +
		"<i>'Vai, figlia mia,'</i> disse allora alla sua figlia minore, <i>'Dì alle tue sorelle di portarmi il fagotto o spezzerò loro le gambe.'</i>" +
		"\r\n\r\nLo stesso accadde anche alla più piccola: il fagotto si accertò che tutte e tre non facessero ritorno. Hammmmm!" +
		"\r\n\r\n<i>'Adesso basta'</i> urlò la povera donna, <i>' Adesso quel fagotto vado a prendermelo da sola.'</i> "
		: Settings.Lang == "RU"
		? "Разозлилась бедная женщина: «Куда же запропастились эти чертовки?! Почему не несут нам пельмешек?» " +
		"\r\n\r\n<i>«Сходи-ка, милая,</i>— говорит она младшей дочери, —  <i>принеси пельмешек, да сестер разыщи, а то я им взбучку устрою!»</i>" +
		"\r\n\r\nЗашла младшая дочь в кладовку, так пельмешек и на нее набросился! А-а-а-ам!" +
		"\r\n\r\n<i>«С меня довольно!</i> — закричала бедная женщина. — <i>Сама этот пельмешек принесу».</i> "
		: Settings.Lang == "DE"
		? "Da wurde die arme Frau wütend. 'Warum bringen mir die Mädchen den Knödel nicht?' Dachte sie.\r\n\r\n" +
		"<i>'Geh, meine Tochter,'</i> sagte sie dann zu dem jüngsten Mädchen, <i>'Sag deinen Schwestern, dass sie den Knödel bringen sollen, oder es gibt Ärger.'</i>" +
		"\r\n\r\nDas gleiche geschah mit dem kleinsten Mädchen, da der Knödel dafür sorgte, dass sie nicht zurück kam, hammm!" +
		"\r\n\r\n<i>'Das ist genug'</i> schrie die arme Frau, <i>' ich hole den Knödel selbst'</i> "
		: Settings.Lang == "SP"
		? "La mujer pobre se enfadaba por momentos. '¿Por qué no traen la empanadilla las niñas?' se preguntaba." +
		"\r\n\r\n<i>'Ve, hija mía'</i> le dijo entonces a su hija pequeña. <i>'Dile a tus hermanas que traigan la empanadilla o les daré una buena tunda'.</i>" +
		"\r\n\r\nY lo mismo le ocurrió a la hija pequeña, pues la empanadilla se aseguró de que ninguna volviera. ¡Ñam!" +
		"\r\n\r\n<i>'Ya está bien'</i> gritó la mujer pobre. <i>' 'Yo misma traeré esa empanadilla.'</i> "
		: Settings.Lang == "FR"
		? "<size=-2>La paysanne commençait à perdre patience. 'Pourquoi mes filles mettent-elles si longtemps à rapporter une malheureuse boulette ? ' pensa-t-elle." +
		"\r\n\r\n<i>'Va, toi aussi'</i> dit-elle alors à la plus jeune de ses filles. <i>'Et dis à tes sœurs d’amener cette boulette sur-le-champ, si elles ne veulent pas que je me mette en colère'.</i>" +
		"\r\n\r\nMais la boulette fit connaître à la benjamine le même sort que ses aînées, celui-là même qu’elles pensaient lui destiner. Miammm !" +
		"\r\n\r\n<i>'En voilà assez !'</i> s’écria la pauvre femme. <i>' 'Puisqu’il le faut, j’irai chercher cette maudite boulette moi-même !'</i> </size>"
		: Settings.Lang == "PT"
		? "<size=-2>A pobre mulher então ficou nervosa. 'Por que as garotas não me trouxeram o pequeno bolinho?' ela pensou." +
		"\r\n \r\n<i>'Vá, minha filha,'</i> avisando a garota mais nova, <i>'Avise suas irmãs para me trazerem o bolinho ou eu vou devolver os saltos delas.'</i>" +
		"\r\n \r\nO mesmo aconteceu com a garota mais pequena, o bolinho garantiu que elas não regressariam, Hammmm!" +
		"\r\n \r\n<i>'Chega'</i> a pobre mulher gritou, <i>'eu mesma vou trazer aquele bolinho.' </i> </size>"
		: string.Empty;

	/// <summary>
	/// Every translation ends with "\r\n". DE, FR and PT wrap the page in &lt;size=-2&gt;, and
	/// there that final break comes after the closing &lt;/size&gt;, outside the reduced size.
	/// ENG's continuation pieces are indented with an extra tab in the source, which does not enter
	/// the string. The &lt;i&gt; tags enclose the shouted line in the middle and the quoted line
	/// near the end. GomboMese(4) returns this page.
	/// </summary>
	public static string GombocMese4 =>
		Settings.Lang == "ENG"
		? "She huffed and puffed and went for it, but she did not come back either.\r\n\r\nThe poor man came home, no woman, no dinner. Looking, yelling, " +
			"<i>'Hey woman, where have you been?!'</i> He looked underneath the bed behind the stove, but they were nowhere. Then he went to the pantry " +
			"to see if they were there. He thought he has to help himself and cut off the little ball, and have dinner alone. " +
			"But as he walked, the little ball screamed angrily.\r\n\r\n<i>'What do you want to eat? There will be nothing!'</i> It then took the poor man.\r\n"
		: Settings.Lang == "IT"
		? "E così, sbuffando, andò a prenderlo. Neanche lei fece ritorno.\r\n\r\nIl pover'uomo tornò a casa e non trovò nè la donna, nè la cena. " +
		  "Andò a cercarla, borbottando.<i>'Ehi donna, dove sei finita?!'</i> Cercò sotto al letto e dietro alla stufa, ma non trovò né lei né le figlie da nessuna parte. " +
		  "Poi andò in dispensa per vedere se fossero lì. Pensò di servirsi da solo e tagliare il fagottino per cena. Ma non appena entrò nella stanza, " +
		  "il fagottino gridò arrabbiato.\r\n\r\n<i>'Cosa vuoi mangiare? Non c'è nulla per te!'</i> E poi prese il poveretto.\r\n"
		: Settings.Lang == "RU"
		? "Метнула она сердитый взгляд на кладовку, зашла внутрь, так и ее след простыл.\r\n\r\n" +
		  "Пришел бедняк домой — а ему там ни обеда, ни жены, ни детей. " +
		  "Начал он искать да кричать: <i>«Женщина, куда вы все подевались?!»</i> Искал он под кроватью, за печкой — и нигде не смог их найти. " +
		  "Захотел он заглянуть и в кладовую, посмотреть, там ли его семья. Подходя к двери, он было подумал сам полакомиться пельмешком. " +
		  "Но как только зашел, пельмешек встрепенулся.\r\n\r\n<i>«Что ты хочешь съесть? Тут ничего нет!»</i> — гневно закричал он и съел бедняка.\r\n"
		: Settings.Lang == "DE"
		? "<size=-2>Sie schnaufte und stampfte und machte sich daran, aber kam auch nicht zurück.\r\n\r\nDer arme Mann kam nach Hause. Keine Frau, " +
		  "kein Abendessen. Er schrie:<i>'Hey Frau, wo bist du?!'</i> Er schaute hinter den Ofen, unter das Bett, aber sie waren nirgends. " +
		  "Dann ging er in die Speisekammer, um nachzusehen, ob sie dort waren. Er dachte, er müsse sich selbst helfen und den kleinen Knödel " +
		  "vom Haken zu schneiden, um allein zu essen. Aber als er dort ankam, schrie der Knödel wütend.\r\n\r\n" +
		  "<i>'Was möchtest du essen? Es wird nichts geben!'</i> Er fraß dann den armen Mann.</size>\r\n"
		: Settings.Lang == "SP"
		? "Resopló y resopló y fue a por ella, pero tampoco volvió.\r\n\r\nEl hombre pobre volvió a casa: no había mujeres " +
		  "ni había cena. Buscó y gritó: <i>'¿Dónde estáis, mujeres?'</i> Miró bajo la cama, detrás de la estufa, pero no había " +
		  "nadie. Luego fue a la despensa para ver si estaban allí. Supuso que tendría que apañárselas solo, partir la pequeña empanadilla y cenar solo. " +
		  "Pero cuando entró, la pequeña empanadilla gritó enfadada.\r\n\r\n" +
		  "<i>'¿Qué es lo que quieres comer? ¡No comerás!'</i> Y se comió al hombre pobre.\r\n"
		: Settings.Lang == "FR"
		? "<size=-2>Elle se leva d’un pas décidé et entra dans le garde-manger, mais n’en ressortit pas non plus.\r\n\r\n" +
		  "Lorsque le paysan rentra chez lui, il ne trouva ni femme, ni filles, ni dîner. Il se mit à les appeler mais ses cris restèrent sans réponse. " +
		  "Il chercha partout, sous le lit, derrière le fourneau, mais en vain. Il décida alors d’aller voir dans le garde-manger. " +
		  "En trouvant la petite boulette attachée à son bout de corde, il se dit qu’il n’avait qu’à dîner seul et la détacha. " +
		  "Mais alors qu’il s’apprêtait à s’attabler, la boulette s’écria d’une voix forte :\r\n\r\n" +
		  "<i>'Qu’espérais - tu manger? Pas moi, j’espère !'</i> et elle avala tout rond le pauvre homme.</size>\r\n"
		: Settings.Lang == "PT"
		? "<size=-2>Ela bufou e foi em frente, mas também não retornou.\r\n " +
		  "\r\n" +
		  "O pobre homem chegou em casa, nenhuma mulher, nenhum jantar. Procurou, gritou, <i>'Ei mulher, onde você se meteu?!'</i> Viu debaixo da cama, atrás do fogão, mas elas não estavam em lugar algum. " +
		  "Então foi até à despensa para ver se elas estavam lá. Achou que tinha de se virar sem ajuda, cortar o bolinho e jantar sozinho. Porém, quando ele se aproximou, " +
		  "a pequena bola gritou com raiva.\r\n \r\n" +
		  "<i>'O que você quer comer? Não terá nada!'</i> Então pegou o pobre homem.</size>\r\n"
		: string.Empty;

	/// <summary>
	/// DE, FR and PT wrap this page in &lt;size=-2&gt;, while ENG, IT, RU and SP stay at the
	/// default size. Endings differ: ENG and IT end with a space, RU with "\r\n " (a break and then
	/// a space), SP with no space, and DE, FR and PT with the closing &lt;/size&gt;. This page uses
	/// no italics. GomboMese(5) returns it.
	/// </summary>
	public static string GombocMese5 =>
		Settings.Lang == "ENG"
		? "It was luck indeed  that the little dumpling did not break; four of them were still in its belly, but when it ate the poor man, " +
			"it was dropped from the hanger. Then it started rolling, on the ladder, out into the courtyard, out of the yard out into the street, " +
			"where it caught a crowd of men and women and took them; he went on, down the highway, a regiment of soldiers faced him, and he took them. " +
			"Even this was not enough for the insatiable dumpling. \r\nHe went further and on the edge of the road and caught a boy. "
		: Settings.Lang == "IT"
		? "Fu una vera fortuna che il fagottino non si ruppe; quattro persone erano già nella sua pancia e quando mangiò il poveretto, " +
		  "era ancora appeso come un salame.Poi cominciò a rotolare, sulla scala, poi nel cortile, fino a raggiungere la strada " +
		  "dove si imbattè in una folla di uomini e di donne.Li mangiò tutti.Poi proseguì lungo la strada principale, si imbattè in un " +
		  "reggimento di soldati e prese anche loro. Persino questo non bastò a saziare quell'insaziabile fagotto.\r\n" +
		  "Proseguì e giunse sulla cima della strada dove divorò un ragazzino. "
		: Settings.Lang == "RU"
		? "Чудом было уже то, что пельмешек не порвался, съев четырех человек. Поэтому после того, как он полакомился бедняком, то рухнул " +
		  "с полки и покатился. Он скатился по лестнице во двор и выкатился со двора на улицу, где он накатился на толпу и проглотил ее. " +
		  "Потом он попал на скоростное шоссе, где его встретил полк солдат — он и их проглотил. Но пельмешку все было мало!.. " +
		  "Покатился он дальше, скатился на обочину и съел мальчика.\r\n "
		: Settings.Lang == "DE"
		? "<size=-2>Es war tatsächlich Glück, dass der Knödel nicht platzte. Vier von ihnen waren noch in seinem Bauch, aber als er den Mann fraß, " +
		  "fiel er vom Haken. Dann rollte er über die Leiter in den Garten, von da aus vom Grundstück auf die Straße, wo er eine Gruppe " +
		  "von Männern und Frauen fand und sie fraß. Er rollte weiter die Straße hinunter, wo er ein Regiment Soldaten fand und fraß auch sie. " +
		  "Selbst das war nicht genug für den unersättlichen Knödel. \r\nEr rollte weiter und fand an einer Straßenecke einen Jungen.</size>"
		: Settings.Lang == "SP"
		? "Tuvo suerte de no romperse, la pequeña empanadilla. Aún tenía a las otras cuatro en el estómago, pero cuando se comió " +
		  "al hombre pobre se cayó del estante. Y rodó y rodó, por las escaleras, por el patio, por la calle, donde se encontró a una multitud " +
		  "de hombres y mujeres y se los comió. Siguió por la avenida, y un regimiento de soldados se enfrentó a ella, " +
		  "y se los comió. Y aún no era bastante para la empanadilla insaciable.\r\nSiguió y a la vera de un camino se comió a un niño."
		: Settings.Lang == "FR"
		? "<size=-2>C’était un miracle que la boulette n’ait pas éclaté vu qu’elle avait déjà avalé les quatre filles du foyer, " +
		  "mais quand elle dévora le paysan, son poids la fit se détacher de la corde. Libre, elle commença alors à rouler le long du plancher, puis à dévaler l’escalier, " +
		  "avant d’entrer dans la cour puis de poursuivre le long de la rue. Là, elle tomba sur une foule de villageois qu’elle avala du premier jusqu’au dernier. " +
		  "Continuant sa route, elle rencontra un régiment de soldats dont elle ne fit qu’une bouchée. Mais même cela n’était pas suffisant pour rassasier l’insatiable boulette… " +
		  "\r\nEncore un peu plus loin, elle avala un jeune garçon qui était assis au bord de la route.</size>"
		: Settings.Lang == "PT"
		? "<size=-2>Foi uma sorte o bolinho não se ter despedaçado; quatro pessoas já estavam na sua barriga, mas, quando comeu o pobre homem, o bolinho caiu da prateleira. " +
		  "Então ele começou a rolar ladeira abaixo, até ao jardim, depois até a rua, onde pegou uma multidão de homens e mulheres; " +
		  "e ele continuou, descendo a estrada, um regimento de soldados o enfrentou, e ele lhes deu o mesmo destino. Mesmo isso não foi o suficiente para o bolinho insaciável. " +
		  "\r\nEle foi mais longe e, na beira da estrada, pegou um garoto.</size>"
		: string.Empty;

	/// <summary>
	/// Last page of the tale, returned by GomboMese(6); GomboMese(7) already gives string.Empty. No
	/// translation uses markup here, so this page carries no size offset, unlike the pages some
	/// languages wrap in &lt;size=-2&gt;. Every translation puts its final sentence on its own line
	/// after a "\r\n", and SP leaves a space just before that break.
	/// </summary>
	public static string GombocMese6 =>
		Settings.Lang == "ENG"
		? "But the boy had a nice looking knife in his pocket. After he was eaten, he has cut his way out of the dumpling. " +
		"All the soldiers and the captive people, the poor man, his wife, and the three daughters spilled on the road. They got up and ran away.\r\n" +
		"They lived happy ever after."
		: Settings.Lang == "IT"
		? "Ma il ragazzo aveva un bel coltello affilato in tasca. Dopo essere stato mangiato, riuscì a liberarsi dal fagotto. Tutti i soldati e i prigionieri, " +
		  "il pover'uomo, sua moglie, e le loro tre figlie vennero rovesciati lungo la strada. Si alzarono e fuggirono via.\r\nE vissero tutti felici e contenti."
		: Settings.Lang == "RU"
		? "Но у мальчика был с собой славный ножик. И сразу же, как только пельмешек его проглотил, он взял и разрезал его изнутри. И все солдаты, люди, " +
		  "бедняк, его жена да три дочки вывалились на дорогу. Они поднялись, отряхнулись и были таковы.\r\nЖили они все потом долго и счастливо."
		: Settings.Lang == "DE"
		? "Aber der Junge hatte ein gutes Messer und nachdem er gefressen wurde, schnitt er den Knödel von innen auf. " +
		  "Alle Soldaten und Leute, die vorher gefressen wurden, purzelten aus ihm hinaus. Der arme Mann und seine Frau und " +
		  "seine Töchter fielen auf die Straße. Sie standen auf und rannten davon.\r\nSie lebten glücklich bis ans Ende ihrer Tage."
		: Settings.Lang == "SP"
		? "Pero el niño tenía una bonita navaja en el bolsillo. Cuando la empanadilla se lo comió, la rajó para liberarse. " +
		  "Los soldados y los otros cautivos, el hombre pobre, su mujer y sus tres hijas, quedaron tendidos en el camino. Se levantaron y huyeron. " +
		  "\r\nVivieron felices y comieron perdices."
		: Settings.Lang == "FR"
		? "Mais ce garçon avait dans une de ses poches un petit couteau affûté qu’il utilisa pour fendre la panse de la boulette et s’extraire de celle-ci. " +
		  "Il fut rapidement suivi par les soldats et les villageois, le paysan, sa femme et leurs trois filles. Tous se hâtèrent de quitter les lieux sans demander leur reste.\r\n" +
		  "Une fois rentrés chez eux, ils vécurent tous une vie longue et heureuse."
		: Settings.Lang == "PT"
		? "Mas o garoto tinha uma bela faca em seu bolso. Após ser comido, ele cortou seu caminho de fuga para fora do bolinho. " +
		  "Todos os soldados e as pessoas que estavam presas, o pobre homem, sua esposa e as três filhas foram jogados na estrada. Eles se levantaram e fugiram.\r\n" +
		  "Eles viveram felizes para sempre."
		: string.Empty;

	/// <summary>
	/// The whole letter sits in one &lt;size&gt; tag: -10 for ENG, -13 for FR and -11 for the other
	/// five. Its closing &lt;/size&gt; is the last piece, on its own line after the signature. RU
	/// and PT add another "\r\n" before that tag, so an extra empty line follows the signature, and
	/// PT ends several lines with "\r\n " so those blank lines hold a space. In most translations
	/// the body is a single long line, with breaks only around the salutation, the request, the
	/// closing remarks and the signature.
	/// </summary>
	public static string BibleLetter =>
		Settings.Lang == "ENG"
		? "<size=-10>Dear Alexander!\r\n" +
		  "\r\n" +
		  "I need your help!\r\n" +
		  "\r\n" +
		  "This is the bible of Father Murphy. He fought for many years to hold the darkness at bay, but at the peak of his power, evil tempted him and " +
		  "he could not resist. Darkness started to consume him, but his brothers noticed it and turned against him. In his last battle, " +
		  "he was shot with his bible in his hand. As his soul was leaving his torn body, his brothers asked the Lord for forgiveness for his sins. " +
		  "Murphy’s fading soul reached out one last time for material existence... and he got one last chance from the Lord. His essence lingers around this item and with his remaining glimpse of sanity, " +
		  "he helps his possessor with advice... At least this is what the legend tells us. ...\r\n" +
		  "\r\n" +
		  "Guard the book with your life!\r\n" +
		  "\r\nOne last thing: He can be annoying\r\n" +
		  "\r\nLuca\r\n" +
		  "</size>"
		: Settings.Lang == "IT"
		? "<size=-11>Caro Alexander!\r\n" +
		  "\r\n" +
		  "Mi occorre il tuo aiuto!\r\n" +
		  "\r\n" +
		  "Questa è la Bibbia di Padre Murphy. Egli ha combattuto per molti anni per tenere a bada l'oscurità, " +
		  "ma al picco del suo potere, il male lo tentò e non riuscì a resistervi. L'oscurità iniziò a consumarlo ma i suoi fratelli se ne accorsero e gli si rivoltarono contro. " +
		  "Durante la sua ultima battaglia, venne colpito mentre aveva ancroa la bibbia tra le mani. E proprio mentre la sua anima stava abbandonando il corpo, i suoi fratelli chiesero al Signore di perdonare i suoi peccati. " +
		  "L'anima perduta di Murphy si spinse un'ultima volta alla ricerca dell'esistenza materiale... ed ebbe un'altra possibilità dal Signore. La sua essenza permea quest'oggetto, e con la poca lucidità che gli rimane " +
		  "aiuta il suo proprietario con dei suggerimenti... o almeno, questo è quanto racconta la leggenda...\r\n" +
		  "\r\n" +
		  "Custodisci il libro con la tua stessa vita!\r\n" +
		  "\r\n" +
		  "Un'ultima cosa: può essere fastidioso.\r\n" +
		  "\r\n" +
		  "Luca\r\n" +
		  "</size>"
		: Settings.Lang == "RU"
		? "<size=-11>Дорогой Александр!\r\n" +
		  "\r\n" +
		  "Мне нужна твоя помощь!\r\n" +
		  "\r\n" +
		  "Это библия отца Мерфи.Он много лет усмирял Тьму, но однажды она все-таки совратила его, " +
		  "и он не смог более этому противиться. Тьма начала поглощать его, но братья - монахи заметили это и пошли на него войной.Во время боя его пристрелили.В руке он сжимал свою библию. " +
		  "И пока святой отец умирал, братья попросили у Господа прощения за его грехи. Душа Мерфи не хотела покидать этот мир...И Господь дал ему последний шанс." +
		  "Его естество обитает теперь на страницах этой книги, и он помогает владельцу ценным советом...По крайне мере так говорят легенды… \r\n" +
		  "\r\n" +
		  "Береги эту книгу ценой своей жизни!\r\n" +
		  "\r\n" +
		  "Еще кое - что: он может быть довольно настырным.\r\n" +
		  "\r\n" +
		  "Лука\r\n" +
		  "\r\n" +
		  "</size>"
		: Settings.Lang == "DE"
		? "<size=-11>Lieber Alexander!\r\n" +
		  "\r\n" +
		  "ich brauche deine Hilfe!\r\n" +
		  "\r\n" +
		  "Das ist die Bibel von Vater Murphy. Er hat Jahre gekämpft, um die Dunkelheit in Schach zu halten, aber am höchsten Punkt " +
		  "hat ihn das Böse überwältigt und er konnte nicht widerstehen. Die Dunkelheit begann, " +
		  "ihn zu zerfressen, aber seine Brüder bemerkten es und wandten sich dagegen. In seiner letzten Schlacht wurde er mit seiner Bibel in der " +
		  "Hand erschossen. Während seine Seele seinen toten Körper verließ, baten seine Brüder den Herrn um Vergebung für seine Sünden. Murphys " +
		  "schwindende Seele erreichte ein letztes Mal materielle Existenz.... und er bekam eine letzte Möglichkeit vom Herrn gewährt. Seine Essenz schlingt sich " +
		  "um diesen Gegenstand und mit dem letzten Rest seines Wahnsinns hilft er seinem Besitzer mit seinem Rat... das sagt zumindest die Legende...\r\n" +
		  "\r\n" +
		  "Beschütze das Buch mit deinem Leben!\r\n" +
		  "\r\n" +
		  "Eine letzte Sache: Er kann nervig sein\r\n" +
		  "\r\n" +
		  "Luca\r\n" +
		  "</size>"
		: Settings.Lang == "SP"
		? "<size=-11>¡Querido Alexander!\r\n" +
		  "\r\n" +
		  "¡Necesito tu ayuda!\r\n" +
		  "\r\n" +
		  "Esta es la Biblia del padre Murphy. Luchó durante años para mantener la oscuridad a raya, pero en la cima de su poder el mal lo " +
		  "tentó y no pudo resistirse.La oscuridad empezó a consumirlo, pero sus hermanos se dieron cuenta y le traicionaron.En su última batalla, le dispararon cuando " +
		  "sostenía esta Biblia.Mientras su alma dejaba su cuerpo maltrecho, sus hermanos le rogaron al Señor que perdonara sus pecados. La debilitada alma de Murphy se aferró " +
		  "por última vez a la existencia material... y el Señor le dio otra oportunidad.Su esencia quedó imbuida en este objeto y con la poca cordura que le quedaba le presta ayuda a quien " +
		  "lo lleva. Al menos, eso dice la leyenda...\r\n" +
		  "\r\n" +
		  "¡Protege el libro con tu vida!\r\n" +
		  "\r\n" +
		  "Una última cosa: Puede molestarte.\r\n" +
		  "\r\n" +
		  "Luca\r\n" +
		  "</size>"
		: Settings.Lang == "FR"
		? "<size=-13>Cher Alexander !\r\n" +
		  "\r\n" +
		  "J'ai besoin de votre aide !\r\n" +
		  "\r\n" +
		  "Ceci est la bible du père Murphy.Pendant de nombreuses années, il s'est battu contre les forces de l'obscurité " +
		  "mais un jour, alors que son pouvoir était à son plus haut, le Mal s'immisça en lui et il fut incapable de lui résister. " +
		  "L'obscurité se mit à le consumer lentement, mais ses frères s'en rendirent compte et s'opposèrent à lui.Au cours d'un ultime affrontement, " +
		  "il fut abattu alors qu'il tenait cette bible dans sa main.Alors que son âme était en train de quitter son corps, ses frères demandèrent au Seigneur de lui accorder Son pardon " +
		  "pour ses péchés.Avant de disparaître, l'âme de Murphy chercha une dernière fois une existence matérielle… et il se vit offrir une dernière chance par le Seigneur. " +
		  "Depuis, son essence perdure dans cet artefact et avec ce qu'il lui reste de lucidité, " +
		  "il prodigue des conseils à son propriétaire… En tout cas, c'est ce que raconte la légende…\r\n" +
		  "\r\n" +
		  "Protégez ce livre au péril de votre vie !\r\n" +
		  "\r\n" +
		  "Une dernière chose : il peut parfois être agaçant.\r\n" +
		  "\r\n" +
		  "Luca\r\n" +
		  "</size>"
		: Settings.Lang == "PT"
		? "<size=-11>Caro Alexander!\r\n " +
		  "\r\n" +
		  "Eu preciso de sua ajuda!\r\n " +
		  "\r\n" +
		  "Essa é a Bíblia do padre Murphy. Ele lutou durante muitos anos para manter a escuridão longe, mas no auge do seu poder, o mal o tentou e ele não conseguiu resistir. " +
		  "A escuridão começou consumindo a sua pessoa, mas seus irmãos perceberam e se viraram contra ele. Na sua última batalha, ele levou um tiro enquanto segurava a " +
		  "Bíblia em suas mãos. Quando sua alma estava deixando seu corpo despedaçado, seus irmãos pediram perdão ao Senhor por seus pecados. A alma enfraquecida de Murphy voltou uma última vez à existência" +
		  " material... e ele teve uma última chance dada pelo Senhor. Sua essência persiste em torno desse item e com seu último lampejo de sanidade, ele ajuda quem o possui com conselhos... Pelo menos é o que a lenda fala. ...\r\n" +
		  " \r\n" +
		  "Guarde esse livro como se fosse a sua vida!\r\n " +
		  "\r\n" +
		  "Uma última coisa: Ele pode ser bem chato\r\n " +
		  "\r\n" +
		  "Luca\r\n" +
		  "\r\n" +
		  "</size>"
		: string.Empty;

	/// <summary>
	/// One sentence per language, with no line breaks and no markup. The ? and : lines are indented
	/// one level deeper than in the other properties; the indentation has no effect, and the chain
	/// resolves the same way, giving string.Empty for any code outside the seven.
	/// </summary>
	public static string MirrorWorld08ChestLetter =>
		Settings.Lang == "ENG"
			? "Leash the beast before I unleash it for you!"
			: Settings.Lang == "IT"
			? "Blocca la bestia prima che io la sguinzagli contro di te!"
			: Settings.Lang == "RU"
			? "Обуздай зверя, пока я не спустил его на тебя!"
			: Settings.Lang == "DE"
			? "Halte das Biest auf, bevor ich es für dich entfessle!"
			: Settings.Lang == "SP"
			? "¡Ponle una correa a la bestia antes de que la suelte!"
			: Settings.Lang == "FR"
			? "Entrave la bête avant que je ne la lâche sur toi!"
			: Settings.Lang == "PT"
			? "Coloque a coleira na besta antes que eu libere ela para você!"
			: string.Empty;

	public static string NoteFromSecretLab =>
		Settings.Lang == "ENG"
		? "This house is a real treasure. Dear Anna, you made me the happiest person in the world.\r\n" +
		  "Now I'm the master of this house and the rightful heir of Ramirez's legacy\r\n" +
		  "With this well, my  hardly working spells are working like miracle now.\r\n" +
		  "I have prepared the basement for wonderful experiments. I will start with them today.\r\n" +
		  "I will be the most powerful mage of all-time. Not even death will be able to stop me when I'm done.\r\n"
		: Settings.Lang == "IT"
		? "Questa casa è un vero tesoro. Cara Anna, mi hai reso la persona più felice nel mondo.\r\n" +
		  "Ora sono il padrone di questa casa e il legittimo erede di Ramirez,\r\n" +
		  "Con questo pozzo, i miei incantesimi, che funzionavano tanto male, ora sono miracolosi.\r\n" +
		  "Ho preparato il seminterrato per degli esperimenti meravigliosi. Inizierò oggi stesso.\r\n" +
		  "Sarò il mago più potente di tutti i tempi. Neppure la morte potrà più fermarmi, quando avrò finito."
		: Settings.Lang == "RU"
		? "Этот дом — истинное сокровище. Милая Анна, ты сделала меня счастливейшим из людей.\r\n" +
		  "Теперь я господин этого особняка и законный наследник Рамиреса.\r\n" +
		  "С этим колодцем даже самые паршивые заклинания работают как часы.\r\n" +
		  "Я подготовил наш подвал для экспериментов. Сегодня и начну.\r\n" +
		  "Я стану сильнейшим магом всех времен. И даже смерть не станет мне преградой на пути к величию.\r\n"
		: Settings.Lang == "DE"
		? "Dieses Haus ist ein echter Schatz. Liebe Anna, du hast mich zum glücklichsten Menschen der Welt gemacht.\r\n" +
		  "Jetzt bin ich der Herr dieses Hauses und der rechtmäßige Erbe von Ramirez' Vermächtnis.\r\n" +
		  "Mit diesem Brunnen werden meine schlecht wirkenden Sprüche jetzt wie ein Wunder funktionieren.\r\n" +
		  "Ich habe den Keller für wunderbare Experimente vorbereitet. Ich werde heute mit ihnen beginnen.\r\n" +
		  "Ich werde der mächtigste Magier aller Zeiten sein. Nicht einmal der Tod wird in der Lage sein, mich zu stoppen, wenn ich fertig bin.\r\n"
		: Settings.Lang == "FR"
		? "Cette maison est un vrai trésor, chère Anna. Vous avez fait de moi l’homme le plus heureux du monde\u00A0!\r\n" +
		  "Je suis maintenant le maître de cette demeure et l’héritier légitime des Ramirez.\r\n" +
		  "Grâce à ce puits, mes sorts jusqu’ici défaillants fonctionnent désormais parfaitement.\r\n" +
		  "J’ai préparé le sous-sol pour les fantastiques expériences que je compte commencer dès aujourd’hui.\r\n" +
		  "Je vais être le mage le plus puissant de tous les temps\u00A0! Pas même la mort ne pourra m’arrêter une fois que j’aurai fini\u00A0!"
		: Settings.Lang == "SP"
		? "Esta casa es un auténtico tesoro. Querida Anna, me has hecho la persona más feliz del mundo. \r\n" +
		  "Ahora soy el amo de esta casa y el legítimo heredero del linaje Ramirez. \r\n" +
		  "Con el pozo, los hechizos que antes a duras penas conseguía lanzar ahora me resultan de un sencillo casi milagroso.\r\n" +
		  "He preparado el sótano para realizar experimentos maravillosos. Voy a empezar con ellos hoy mismo. \r\n" +
		  "Me voy a convertir en el mago más poderoso de todos los tiempos.\r\n" +
		  "Cuando lo haya conseguido, ni siquiera la muerte será capaz de detenerme."
		: Settings.Lang == "PT"
		? "Essa casa é um verdadeiro tesouro. Querida Anna, você fez de mim a pessoa mais feliz do mundo.\r\n" +
		  "Agora sou o mestre dessa casa e o herdeiro legítimo do legado de Ramirez.\r\n" +
		  "Com esse poço, os meus feitiços anteriormente complicados funcionam agora como um milagre.\r\n" +
		  "Preparei a cave para experimentos magníficos. Hoje irei fazer os primeiros.\r\n" +
		  "Serei o mais poderoso feiticeiro de todos os tempos. Nem mesmo a morte conseguirá me parar quando eu concluir."
		: string.Empty;

	/// <summary>
	/// ENG has no size tag, while the other six wrap the text in &lt;size=-7&gt;...&lt;/size&gt;.
	/// RU and SP start one line with four tab characters. SP ends with "\r\n\r\n" and PT with
	/// "\r\n" after the closing &lt;/size&gt;, so those breaks fall outside the reduced size. The
	/// test order here is ENG, IT, FR, DE, RU, SP, PT, which changes only how many comparisons run
	/// before a match. IT and FR end nearly every piece with "\r\n", so their line lengths are
	/// fixed in the string.
	/// </summary>
	public static string ServantRoomDiary =>
		Settings.Lang == "ENG"
		? "After Lady Anna has moved back to the mansion with that wierd McCormic boy everything has changed." +
		  " Now our Lady is behaving stranger and stranger. They have locked Agatha again. \r\n" +
		  "We are not servants anymore...but more like slaves. The creepy noises coming from the basement " +
		  "makes me scared sometimes.I think I should leave the house while I can.\r\n" +
		  "\r\n" +
		  "Poor Samuel.. He has loved that girl so much he could never let her go." +
		  "He would not be able to recognize her nowadays.When she looks at the new master her eyes are blurred.\r\n" +
		  "She is not herself anymore..."
		: Settings.Lang == "IT"
		? "<size=-7>Da quando Lady Anna è tornata nella villa con quello strano ragazzino, McCormick,\r\n" +
		  "è cambiato tutto. Ora la nostra Lady ha iniziato a comportarsi in modo sempre più strano. Hanno chiuso di nuovo dentro\r\n" +
		  "Agatha. Non siamo più servi... ma praticamente schiavi. I tremendi rumori che giungono dal\r\n" +
		  "seminterrato mi fanno paura, a volte. Credo che dovrei andarmene, fin quando ne ho la possibilità.\r\n" +
		  "\r\n" +
		  "Povero Samuel... ha amato così tanto quella ragazza che non è mai riuscito\r\n" +
		  "a lasciarla andare. Ora non riuscirebbe più a riconoscerla. Quando guarda il nuovo padrone, i suoi occhi sono annebbiati.\r\n" +
		  "Non è più in sè, ormai...</size>"
		: Settings.Lang == "FR"
		? "<size=-7>Depuis que Lady Anna s’est réinstallée à la demeure avec ce McCormick,\r\n" +
		  "tout a changé. Son comportement est de plus en plus étrange. Ils ont encore enfermé Agatha.\r\n" +
		  "Nous ne sommes plus leurs serviteurs, mais leurs esclaves... Parfois, les bruits inquiétants\r\n" +
		  "qui proviennent du sous-sol me font peur. Je crois que je devrais partir d’ici tant que je peux encore.\r\n" +
		  "\r\n" +
		  "Pauvre Samuel... Il a tant aimé cette fille qu’il n’a jamais pu se résoudre à l’oublier.\r\n" +
		  "Aujourd’hui, il ne la reconnaîtrait plus. Quand elle regarde le nouveau maître, son regard est embrumé.\r\n" +
		  "Elle n’est plus la même...</size>"
		: Settings.Lang == "DE"
		? "<size=-7>Nachdem Lady Anna mit diesem seltsamen McCormick-Jungen zurück in das Haus gezogen war, änderte sich alles. " +
		  "Unsere Herrin benimmt sich jetzt seltsamer und seltsamer. Sie haben Agatha wieder eingeschlossen.\r\n" +
		  "Wir sind keine Diener mehr... eher Sklaven. Die schrecklichen Geräusche, die aus dem Keller kommen, " +
		  "ängstigen mich manchmal. Ich glaube, ich sollte das Haus verlassen, solange ich noch kann.\r\n" +
		  "\r\n" +
		  "Armer Samuel... Er hat das Mädchen so geliebt, dass er sie niemals hätte verlassen können. Er würde sie heute nicht mehr erkennen. " +
		  "Wenn sie den neuen Herren ansieht, sind ihre Augen verschwommen.\r\n" +
		  "Sie ist nicht mehr sie selbst...</size>"
		: Settings.Lang == "RU"
		? "<size=-7>Все изменилось после того как леди Анна появилась в особняке с тем странным Маккормиком. " +
		  "Теперь же она ведет себя еще страннее. Они снова заперли Агату. Мы тут больше не прислуга, а скорее... \r\n" +
		  "\t\t\t\tрабы. Меня пугают ужасные звуки, доносящиеся из подвала. Сдается мне, пора отсюда спасаться.\r\n" +
		  "Бедняга Самюэль.Он так любил ту девчонку, " +
		  "\r\n\r\n" +
		  "что так и не смог ее забыть. Но он бы сейчас ее не узнал. Она смотрит на нового господина, и взор ее затуманен.\r\n" +
		  "Она сама не своя...</size>"
		: Settings.Lang == "SP"
		? "<size=-7>Después de que Lady Anna se haya vuelto a mudar a la mansión con ese niño, McCormick, todo ha cambiado. " +
		  "Ahora nuestra señora se comporta de un modo cada vez más raro. Han vuelto a encerrar a Agatha. \r\n" +
		  "\t\t\t\tYa no somos sirvientes... sino más bien esclavos. A veces me asustan los ruidos siniestros que provienen del sótano. Creo que debería salir de la casa mientras pueda.\r\n" +
		  "\r\n" +
		  "Pobre Samuel... Amaba tanto a esa mujer que no podía dejarla ir. Hoy no podría reconocerla. " +
		  "Cuando mira al nuevo amo le lloran los ojos. Ya no es ella misma...</size>\r\n\r\n"
		: Settings.Lang == "PT"
		? "<size=-7>Depois de a Senhora Anna ter regressado à mansão com aquele estranho rapaz McCormic, tudo mudou. Agora a nossa Senhora tinha um comportamento cada vez mais estranho. " +
		  "\r\n" +
		  "Eles tinham prendido Agatha novamente. Já não somos mais criados… mas sim escravos. Os barulhos tenebrosos vindos da cave me assustam por vezes. " +
		  "Acho que devemos sair da casa enquanto pudermos. \r\n" +
		  "Pobre Samuel.. Ele amava tanto a rapariga que jamais a poderia deixar. Ele não conseguiria reconhecê-la hoje em dia. " +
		  "Quando ela olha para o novo mestre, os seus olhos estão enevoados.\r\nEla já não é a mesma pessoa…</size>\r\n"
		: string.Empty;

	/// <summary>
	/// Maps a 1-based page number to the tale pages GombocMese1 to GombocMese6. For example,
	/// GomboMese(3) reads GombocMese3 and so returns its text in the current Settings.Lang. Any
	/// other int, including 0, negatives and 7 or more, gives string.Empty without throwing. A
	/// valid page also gives string.Empty when Settings.Lang matches no code, so an empty result
	/// alone does not show which of the two happened.
	/// </summary>
	public static string GomboMese(int page)
	{
		// Each case reads its property at call time, so every call uses the current Settings.Lang,
		// not a value fixed earlier.
		switch (page)
		{
			// Page 1 is the only page with the enlarged title.
			case 1: return GombocMese1;
			case 2: return GombocMese2;
			case 3: return GombocMese3;
			case 4: return GombocMese4;
			case 5: return GombocMese5;
			// Page 6 is the last case; page 7 already falls to the default.
			case 6: return GombocMese6;
			// Catches every page number outside 1 to 6; there is no other range check.
			default: return string.Empty;
		}
	}

	/// <summary>
	/// Maps page 1 and page 2 to NewspaperMurder1 and NewspaperMurder2, whose bodies both use
	/// &lt;size=-6&gt;. Any other page number gives string.Empty, as does a Settings.Lang that
	/// matches no code.
	/// </summary>
	public static string NewspaperMurder(int page)
	{
		switch (page)
		{
			case 1: return NewspaperMurder1;
			case 2: return NewspaperMurder2;
			// Page 0, negatives and 3 or more end here.
			default: return string.Empty;
		}
	}

	/// <summary>
	/// Maps page 1 and page 2 to TheTornDiary1 and TheTornDiary2, whose shared boundary falls at a
	/// different sentence depending on the language. TheTornDiarySheets has no case here.
	/// </summary>
	public static string TheTornDiary(int page)
	{
		switch (page)
		{
			// Page 1 holds the first two entries in every language, though where it stops differs.
			case 1: return TheTornDiary1;
			case 2: return TheTornDiary2;
			// Every other number, including 3, returns string.Empty.
			default: return string.Empty;
		}
	}
}
