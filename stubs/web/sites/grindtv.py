"""Stand-in for grindtv.com, read by the GrindTV extension: video pages with the og:title and
description meta tags and either the site's own player (<iframe src="/embed/{id}">) or a video held
by YouTube, Vimeo or EpicTV (the a.videoLinkEmbed.videoYouTube-/videoVimeo- markers, an EpicTV
iframe), which the extension hands to that site's extension, so such videos are added to that
site's catalogue; the embed pages with the JSON playlist (SD then HD file); the search page (result
links right after a </p>); and the media files."""
import html, re
from server import site, catalogue, reply, media, matching, by_id

VIDEOS = catalogue('grindtv')
VIDEOS += [
    {'id': 'pipeline-barrel', 'title': 'Pipeline Barrel Ride', 'description': 'A long barrel at Pipeline'},
    {'id': 'halfpipe-double', 'title': 'Halfpipe Double Cork', 'description': 'A snowboarder lands a double cork'},
    {'id': 'kite-jump', 'youtube': 'GrindKite01', 'title': 'Kiteboarding Mega Jump',
     'description': 'Twenty meters over the lagoon'},
    {'id': 'canyon-descent', 'vimeo': '70040202', 'title': 'Canyon Bike Descent',
     'description': 'Downhill through a red canyon'},
    {'id': 'couloir-ski', 'epictv': 'couloir-ski-line', 'title': 'Couloir Freeride Line',
     'description': 'Steep skiing in a narrow couloir'},
]
DELEGATED = {'youtube', 'vimeo', 'epictv'}
for _v in VIDEOS:
    for _s in DELEGATED:
        if _s in _v:
            catalogue(_s).append({'id': _v[_s], 'title': _v['title'], 'description': _v['description']})


def find(vid):
    return by_id(VIDEOS, vid)


@site('grindtv.com', 'www.grindtv.com')
def page(req):
    parts = [p for p in req.path.split('/') if p]
    if len(parts) == 2 and parts[0] == 'search':
        return reply('<html><body><div class="results">%s</div></body></html>' % ''.join(
            '<div class="result"><p>%s</p><a href="/action/video/%s/">Watch</a></div>'
            % (html.escape(v['description']), v['id']) for v in matching(VIDEOS, parts[1])))
    m = re.match(r'/media/([\w-]+)_(sd|hd)\.mp4$', req.path)
    v = find(m.group(1) if m else parts[-1] if parts else '')
    own = v and not DELEGATED & set(v)
    if m and own:
        return media('grindtv-' + v['id'], 'mp4')
    if len(parts) == 2 and parts[0] == 'embed' and own:
        return reply('<html><body><div id="player"></div><script>jwplayer("player").setup({playlist:'
                     '[{"file":"http:\\/\\/www.grindtv.com\\/media\\/%s_sd.mp4","label":"SD"},'
                     '{"file":"http:\\/\\/www.grindtv.com\\/media\\/%s_hd.mp4","label":"HD"}]});'
                     '</script></body></html>' % (v['id'], v['id']))
    if m or len(parts) != 3 or parts[1] != 'video' or not v:
        return None
    if 'youtube' in v:
        player = '<script>$("a.videoLinkEmbed.videoYouTube-%s").click(play);</script>' % v['youtube']
    elif 'vimeo' in v:
        player = '<script>$("a.videoLinkEmbed.videoVimeo-%s").click(play);</script>' % v['vimeo']
    elif 'epictv' in v:
        player = '<iframe src="http://www.epictv.com/videos/%s" width="640"></iframe>' % v['epictv']
    else:
        player = '<iframe src="/embed/%s" width="640"></iframe>' % v['id']
    return reply('<html><head><meta property="og:title" content="%s">\n<meta name="description" content="%s">'
                 '</head><body>%s</body></html>' % (html.escape(v['title']), html.escape(v['description']), player))
