"""Stand-in for LiveLeak (www.liveleak.com): view pages with a jwplayer setup (file: the 720p
media, whose 270p twin is served too) or a YouTube embed, the browse search and the media."""
from html import escape
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('liveleak')
VIDEOS += [
    {'id': 'a3f_1402051', 'title': 'Storm Hits Harbour', 'description': 'Waves over the pier.'},
    {'id': 'a3f_1402052', 'title': 'Truck Slides on Ice', 'description': 'Nobody was hurt.'},
    {'id': 'a3f_1402053', 'title': 'Harbour Seal Rescue', 'description': 'Volunteers free a seal.', 'youtube': 'llSeal01053'},
]
catalogue('youtube').extend({'id': v['youtube'], 'title': v['title'], 'description': v['description']}
                            for v in VIDEOS if 'youtube' in v)


@site('liveleak.com', 'www.liveleak.com')
def liveleak(req):
    if req.path.startswith('/media/'):
        return media('liveleak-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    if req.path == '/browse':
        return reply('<html><body><ul>%s</ul></body></html>' % ''.join(
            '<li id="item_li_%s"><a href="http://www.liveleak.com/view?i=%s">%s</a></li>' % (v['id'], v['id'], escape(v['title']))
            for v in matching(VIDEOS, req.query.get('q'))))
    v = next((v for v in VIDEOS if req.path == '/view' and req.query.get('i') == v['id']), None)
    if v:
        player = ('<iframe src="http://www.youtube.com/embed/%s?rel=0"></iframe>' % v['youtube'] if 'youtube' in v else
                  '<script>jwplayer("player_%s").setup({ file: "http://www.liveleak.com/media/%s_h264_720p.mp4", '
                  'image: "http://www.liveleak.com/media/%s.jpg" });</script>' % (v['id'], v['id'], v['id']))
        return reply('<html><head><title>%s</title><meta name="description" content="%s"></head><body>%s</body></html>'
                     % (escape(v['title']), escape(v['description']), player))
